// Stand-in for Microsoft SQL Server: the stored procedure of the NSDL demat transaction
// reconciliation (Transaction_Reconciliation_CM).
using System.Data;

public static partial class Procedures
{
    // Reads the NSDL demat transaction file at @file_path: a CSV with a header line and the columns
    // DPID, BenAccountID, ISIN, Quantity, TransactionDate, TransactionType. Keeps the rows of @dpid
    // and @benid (all when empty). Table 0: rows whose account is not in Master_NSDLClients;
    // table 1: rows whose ISIN is not in Master_NSDLISIN; table 2: all the kept rows.
    public static IEnumerable<DataTable> sp_Import_NsdlDematTransactions_Rec(Db db, Args a)
    {
        string dpid = a.Str("dpid") ?? "", benid = a.Str("benid") ?? "";
        var all = new DataTable();
        foreach (var c in new[] { "DPID", "BenAccountID", "ISIN" }) all.Columns.Add(c);
        all.Columns.Add("Quantity", typeof(decimal));
        all.Columns.Add("TransactionDate");
        all.Columns.Add("TransactionType");
        foreach (var line in File.ReadLines(a.Str("file_path")).Skip(1))
        {
            var f = line.Split(',').Select(s => s.Trim()).ToArray();
            if (f.Length < 6) continue;
            if ((dpid != "" && f[0] != dpid) || (benid != "" && f[1] != benid)) continue;
            all.Rows.Add(f[0], f[1], f[2], decimal.Parse(f[3], System.Globalization.CultureInfo.InvariantCulture), f[4], f[5]);
        }
        var customers = all.Clone();
        var products = all.Clone();
        foreach (DataRow r in all.Rows)
        {
            if (db.Scalar("select count(*) from Master_NSDLClients where NSDLClients_DPID=@dp and NSDLClients_BenAccountID=@ben",
                    ("@dp", r["DPID"]), ("@ben", r["BenAccountID"])).ToString() == "0")
                customers.ImportRow(r);
            if (db.Scalar("select count(*) from Master_NSDLISIN where NSDLISIN_Number=@isin", ("@isin", r["ISIN"])).ToString() == "0")
                products.ImportRow(r);
        }
        return new[] { customers, products, all };
    }
}
