// Stand-in for Microsoft SQL Server: the import procedures of Frm_OCBCTRADES (OCBC trades, opening
// trades from Galaxy) and eInvoiceAck (e-invoice acknowledgements), and the scalar function
// GetGlobalSettingsValue. The files are plain CSV with a header line (columns below).
using System.Data;
using System.Globalization;

public static partial class Procedures
{
    // The trimmed fields of a CSV file's non-empty lines after its header line.
    static List<string[]> ReadCsv(string path) =>
        File.ReadLines(path).Skip(1).Where(l => l.Trim() != "").Select(l => l.Split(',').Select(s => s.Trim()).ToArray()).ToList();

    // Trade file: TradeDate (yyyy-MM-dd), ClientCode, ScripCode, BuySell (B/S), Quantity, Price.
    static DataTable ReadTradeFile(string path)
    {
        var t = new DataTable();
        t.Columns.Add("TradeDate", typeof(DateTime));
        foreach (var c in new[] { "ClientCode", "ScripCode", "BuySell" }) t.Columns.Add(c);
        t.Columns.Add("Quantity", typeof(decimal));
        t.Columns.Add("Price", typeof(decimal));
        var inv = CultureInfo.InvariantCulture;
        foreach (var f in ReadCsv(path))
            t.Rows.Add(DateTime.ParseExact(f[0], "yyyy-MM-dd", inv), f[1], f[2], f[3].ToUpperInvariant(), decimal.Parse(f[4], inv), decimal.Parse(f[5], inv));
        return t;
    }

    static DataTable ImportMessage(string text) => CodeTable("Message", new[] { text });

    static DataTable CodeTable(string column, IEnumerable<string> values)
    {
        var t = new DataTable();
        t.Columns.Add(column);
        foreach (var v in values) t.Rows.Add(v);
        return t;
    }

    // A message, and the two missing-code tables empty (the page reads all three).
    static IEnumerable<DataTable> TradesAnswer(string text) =>
        new[] { ImportMessage(text), CodeTable("ClientCode", new string[0]), CodeTable("ScripCode", new string[0]) };

    static int DeleteFileTrades(Db db, string source, string file, string company, string segment) =>
        db.Exec("delete from Trans_ExchangeTrades where ExchangeTrades_Source=@src and ExchangeTrades_FileName=@f and ExchangeTrades_CompanyID=@c and ExchangeTrades_SegmentID=@s",
            ("@src", source), ("@f", file), ("@c", company), ("@s", segment));

    // Stores the trades whose client and scrip are in the masters. Table 0: the summary; table 1:
    // the client codes not in Master_Clients; table 2: the scrip codes not in Master_Products.
    static IEnumerable<DataTable> StoreTrades(Db db, DataTable trades, string source, string file, string company, string segment, string user)
    {
        var clients = new SortedSet<string>();
        var scrips = new SortedSet<string>();
        int stored = 0;
        foreach (DataRow r in trades.Rows)
        {
            bool client = Convert.ToInt64(db.Scalar("select count(*) from Master_Clients where Clients_Code=@c", ("@c", r["ClientCode"]))) > 0;
            bool scrip = Convert.ToInt64(db.Scalar("select count(*) from Master_Products where Products_ScripCode=@s", ("@s", r["ScripCode"]))) > 0;
            if (!client) clients.Add((string)r["ClientCode"]);
            if (!scrip) scrips.Add((string)r["ScripCode"]);
            if (!client || !scrip) continue;
            db.Exec("insert into Trans_ExchangeTrades (ExchangeTrades_CompanyID, ExchangeTrades_SegmentID, ExchangeTrades_TradeDate, ExchangeTrades_ClientCode, ExchangeTrades_ScripCode, " +
                "ExchangeTrades_BuySell, ExchangeTrades_Quantity, ExchangeTrades_Price, ExchangeTrades_Source, ExchangeTrades_FileName, ExchangeTrades_ModifyUser, ExchangeTrades_ModifyDateTime) " +
                "values (@c, @s, @d, @cl, @sc, @bs, @q, @p, @src, @f, @u, datetime('now','localtime'))",
                ("@c", company), ("@s", segment), ("@d", r["TradeDate"]), ("@cl", r["ClientCode"]), ("@sc", r["ScripCode"]), ("@bs", r["BuySell"]),
                ("@q", r["Quantity"]), ("@p", r["Price"]), ("@src", source), ("@f", file), ("@u", user));
            stored++;
        }
        var summary = new DataTable();
        summary.Columns.Add("FileName");
        summary.Columns.Add("TradesInFile", typeof(int));
        summary.Columns.Add("TradesImported", typeof(int));
        summary.Rows.Add(file, trades.Rows.Count, stored);
        return new[] { summary, CodeTable("ClientCode", clients), CodeTable("ScripCode", scrips) };
    }

    // A trade dated on or before @LckTradeDate answers LOCKED, one after @ExpireDate (the licence's
    // expiry) EXPIRED. @Delete=Y deletes the file's trades, @ReImport=Y replaces them.
    public static IEnumerable<DataTable> Import_OCBC_Trades(Db db, Args a)
    {
        string file = Path.GetFileName(a.Str("FilePath")), company = a.Str("CompanyID"), segment = a.Str("ExcSegmt");
        DataTable trades;
        try { trades = ReadTradeFile(a.Str("FilePath")); }
        catch (Exception) { return TradesAnswer("ERROR: the file " + file + " could not be read"); }
        var dates = trades.Rows.Cast<DataRow>().Select(r => (DateTime)r["TradeDate"]).ToList();
        DateTime locked = a.Date("LckTradeDate") ?? DateTime.MinValue, expiry = a.Date("ExpireDate") ?? DateTime.MaxValue;
        if (dates.Any(d => d <= locked))
            return TradesAnswer("LOCKED: trades up to " + locked.ToString("dd MMM yyyy") + " are locked");
        if (dates.Any(d => d > expiry))
            return TradesAnswer("EXPIRED: the licence expired on " + expiry.ToString("dd MMM yyyy"));
        if (a.Str("Delete") == "Y")
            return TradesAnswer(DeleteFileTrades(db, "OCBC", file, company, segment) + " trades of " + file + " deleted");
        if (a.Str("ReImport") == "Y")
            DeleteFileTrades(db, "OCBC", file, company, segment);
        return StoreTrades(db, trades, "OCBC", file, company, segment, a.Str("ModifyUser"));
    }

    // Opening trades: the file's earlier opening trades are replaced.
    public static IEnumerable<DataTable> Import_OpeningTrades_Galaxy(Db db, Args a)
    {
        string file = Path.GetFileName(a.Str("FilePath")), company = a.Str("CompanyID"), segment = a.Str("SegmentID");
        DataTable trades;
        try { trades = ReadTradeFile(a.Str("FilePath")); }
        catch (Exception) { return TradesAnswer("ERROR: the file " + file + " could not be read"); }
        DeleteFileTrades(db, "GALAXY", file, company, segment);
        return StoreTrades(db, trades, "GALAXY", file, company, segment, a.Str("ModifyUser"));
    }

    // Acknowledgement file: InvoiceNo, IRN, AckNo, AckDate (yyyy-MM-dd HH:mm:ss). Stores them on the
    // invoices of @Segment. Table 0: a message with the count; table 1: the rows of unknown invoices.
    // A file with a short line or an AckDate that does not parse changes nothing and answers ERROR.
    public static IEnumerable<DataTable> Import_eInvoiceAck(Db db, Args a)
    {
        var missing = new DataTable();
        foreach (var c in new[] { "InvoiceNo", "IRN", "AckNo", "AckDate" }) missing.Columns.Add(c);
        List<string[]> acks;
        try { acks = ReadCsv(a.Str("FilePath")); }
        catch (Exception) { acks = null; }
        if (acks == null || acks.Any(f => f.Length < 4 || Db.ParseDate(f[3]) == null))
            return new[] { ImportMessage("ERROR: the file " + Path.GetFileName(a.Str("FilePath")) + " could not be read"), missing };
        int updated = 0;
        foreach (var f in acks)
        {
            if (db.Exec("update Trans_Invoices set Invoices_IRN=@irn, Invoices_AckNo=@ack, Invoices_AckDate=@d, Invoices_ModifyUser=@u " +
                    "where Invoices_Number=@no and Invoices_SegmentID=@seg",
                    ("@irn", f[1]), ("@ack", f[2]), ("@d", Db.ParseDate(f[3])), ("@u", a.Str("ModifyUser")), ("@no", f[0]), ("@seg", a.Str("Segment"))) > 0)
                updated++;
            else
                missing.Rows.Add(f[0], f[1], f[2], f[3]);
        }
        return new[] { ImportMessage(updated + " invoice acknowledgements imported"), missing };
    }
}

public static partial class Functions
{
    // The value of a global setting (e.g. GS_DEBUGSTATE) for a segment; NULL when not set.
    public static object GetGlobalSettingsValue(object segment, object key) =>
        Db.Current.Scalar("select GlobalSettings_Value from Config_GlobalSettings where GlobalSettings_SegmentID=@s and GlobalSettings_Key=@k",
            ("@s", Convert.ToString(segment, CultureInfo.InvariantCulture)), ("@k", key));
}
