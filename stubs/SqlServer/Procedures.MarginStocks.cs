// Stand-in for Microsoft SQL Server: the margin stocks collateral register procedure
// (MarginStocksIORegister).
using System.Data;

public static partial class Procedures
{
    // [Sp_MarginStocksInward/OutwardRegister1]: a client's collateral with company @Companyid on
    // @fromdate. Value = quantity x price x (1 - haircut/100); price = the scrip's last close on or
    // before the date, or for pending trades their own value when @pursalevaluemethod = TRADEPRICE.
    // Lists (@clients 'id','id' / @productid / @segment / @accountid / @branch ids): "NA" or none = all.
    // @reporttype "3": 0 stock by DP account, scrip and client; 1 the accounts. Otherwise: 0 stock in
    // the company's [HOLDBK]/[MRGIN] accounts (per account with @checkacc), 1 pending sales,
    // 2 pending purchases, 3 NSDL and 4 CDSL holdings, 5 the clients, 6 ledger balance, 7 cash
    // margin; 1-4, 6 and 7 only filled when their @check... parameter is CHECK.
    public static IEnumerable<DataTable> Sp_MarginStocksInward_OutwardRegister1(Db db, Args a)
    {
        string L(string n) => !a.Has(n) || a.Str(n) == "NA" ? "" : "," + a.Str(n).Replace("'", "").Replace(" ", "") + ",";
        var p = new (string, object)[] { ("@date", a.Date("fromdate")?.ToString("yyyy-MM-dd")), ("@company", a.Str("Companyid")),
            ("@year", a.Str("Finyear")), ("@cl", L("clients")), ("@pr", L("productid")), ("@seg", L("segment")), ("@acc", L("accountid")),
            ("@br", L("branch")), ("@trade", a.Str("pursalevaluemethod") == "TRADEPRICE" ? 1 : 0), ("@acname", a.Str("checkacc") == "CHECK" || L("accountid") != "" ? 1 : 0),
            ("@sale", a.Str("checksale")), ("@pur", a.Str("checkpur")), ("@dp", a.Str("checkdp")), ("@ledger", a.Str("chkledgerbaln")), ("@margin", a.Str("chkcashmargin")) };
        // instr is SQLite's function, searched here for ','||id||',' inside the comma-wrapped
        // list; SQL Server has no instr and does this search with CHARINDEX.
        string In(string list, string col) => $"({list}='' or instr({list}, ','||{col}||',')>0)";
        string client = $"c.cnt_internalId={{0}} and {In("@cl", "c.cnt_internalId")} and {In("@br", "c.cnt_branchid")}";
        const string seg = "(select ifnull(exh_shortName||'-'||exch_segmentId, exch_membershiptype) from tbl_master_companyExchange left join tbl_master_Exchange on exh_cntId=exch_exchId where exch_internalId={0})";
        // limit 1 picks the latest close on SQLite, which runs these queries; SQL Server's T-SQL
        // has no LIMIT and uses TOP 1 for the same choice.
        const string close = "(select round(ScripClose_Price,4) from Trans_ScripClose where ScripClose_ScripID=s.Scrips_ID and date(ScripClose_Date)<=@date order by ScripClose_Date desc limit 1)";
        string stock = $@" from Trans_MarginStocks m join tbl_master_contact c on {string.Format(client, "m.MarginStocks_ClientID")}
            join Master_Scrips s on s.Scrips_ID=m.MarginStocks_ScripID and {In("@pr", "s.Scrips_ID")}
            join Master_DPAccounts d on d.DPAccounts_ID=m.MarginStocks_AccountID and d.DPAccounts_AccountType in ('[HOLDBK]','[MRGIN]') and {In("@acc", "d.DPAccounts_ID")}
            where m.MarginStocks_CompanyID=@company and date(m.MarginStocks_Date)<=@date and {In("@seg", "m.MarginStocks_SegmentID")}";
        if (a.Str("reporttype") == "3")
        {
            var detail = db.Query($@"select d.DPAccounts_ID account, d.DPAccounts_ShortName accname, s.Scrips_ID pr, s.Scrips_Name Scrip, s.Scrips_ISIN isinno,
                c.cnt_firstName clientname, sum(m.MarginStocks_Qty) sumqty, {close} closeprice, s.Scrips_Haircut haircut,
                round(sum(m.MarginStocks_Qty)*{close}*(1-s.Scrips_Haircut/100.0),2) calvalue {stock}
                group by d.DPAccounts_ID, s.Scrips_ID, c.cnt_internalId having sum(m.MarginStocks_Qty)<>0 order by d.DPAccounts_ID, s.Scrips_Name, c.cnt_firstName", p);
            return new[] { detail, new DataView(detail).ToTable(true, "account") };
        }
        var t = new List<DataTable>();
        t.Add(db.Query($@"select m.MarginStocks_ClientID client, c.cnt_firstName clientname, case when @acname=1 then d.DPAccounts_ShortName else '' end accname,
            s.Scrips_Name Scrip, {string.Format(seg, "m.MarginStocks_SegmentID")} segmentname, s.Scrips_ISIN isinno, sum(m.MarginStocks_Qty) qty, {close} closeprice,
            s.Scrips_Haircut haircut, round(sum(m.MarginStocks_Qty)*{close}*(1-s.Scrips_Haircut/100.0),2) calvalue {stock}
            group by c.cnt_internalId, case when @acname=1 then d.DPAccounts_ID end, s.Scrips_ID, m.MarginStocks_SegmentID
            having sum(m.MarginStocks_Qty)<>0 order by c.cnt_firstName, s.Scrips_Name", p));
        foreach (var (x, gate, sign) in new[] { ("sale", "@sale", "<0"), ("pur", "@pur", ">0") })
            t.Add(db.Query($@"select t.PendingTrades_ClientID client, c.cnt_firstName clientname{x}, s.Scrips_Name Scrip{x},
                {string.Format(seg, "t.PendingTrades_SegmentID")} segmentname{x}, s.Scrips_ISIN isinno{x}, t.PendingTrades_SettNo settno, sum(t.PendingTrades_Qty) qty{x},
                round(sum(t.PendingTrades_NetValue),2) netvalue{x}, s.Scrips_Haircut haircut{x},
                round(case when @trade=1 then sum(t.PendingTrades_NetValue) else sum(t.PendingTrades_Qty)*{close} end*(1-s.Scrips_Haircut/100.0),2) calvalue{x}
                from Trans_PendingTrades t join tbl_master_contact c on {string.Format(client, "t.PendingTrades_ClientID")}
                join Master_Scrips s on s.Scrips_ID=t.PendingTrades_ScripID and {In("@pr", "s.Scrips_ID")}
                where {gate}='CHECK' and t.PendingTrades_CompanyID=@company and t.PendingTrades_Qty{sign} and {In("@seg", "t.PendingTrades_SegmentID")}
                and date(t.PendingTrades_TradeDate)<=@date and date(t.PendingTrades_PayoutDate)>@date
                group by c.cnt_internalId, s.Scrips_ID, t.PendingTrades_SegmentID, t.PendingTrades_SettNo order by c.cnt_firstName, s.Scrips_Name", p));
        foreach (var dep in new[] { "NSDL", "CDSL" })
            t.Add(db.Query($@"select h.DPHolding_ClientID client, c.cnt_firstName clientname, s.Scrips_Name Scrip, h.DPHolding_Depository segmentname,
                h.DPHolding_ISIN ISINNo, h.DPHolding_BenAccNo benaccno, h.DPHolding_Free Free, {close} closeprice, s.Scrips_Haircut haircut,
                round(h.DPHolding_Free*{close}*(1-s.Scrips_Haircut/100.0),2) ISINValue
                from Trans_DPHolding h join tbl_master_contact c on {string.Format(client, "h.DPHolding_ClientID")}
                join Master_Scrips s on s.Scrips_ISIN=h.DPHolding_ISIN and {In("@pr", "s.Scrips_ID")}
                where @dp='CHECK' and h.DPHolding_Depository='{dep}' and date(h.DPHolding_Date)=(select max(date(DPHolding_Date)) from Trans_DPHolding x
                    where x.DPHolding_Depository=h.DPHolding_Depository and x.DPHolding_BenAccNo=h.DPHolding_BenAccNo and date(x.DPHolding_Date)<=@date)
                order by c.cnt_firstName, s.Scrips_Name", p));
        var clients = new SortedDictionary<string, string>();
        t.Add(new DataTable());
        t[5].Columns.Add("client");
        foreach (var (acct, gate) in new[] { ("LEDGER", "@ledger"), ("MARGIN", "@margin") })
            t.Add(db.Query($@"select b.ClientBalance_ClientID closingclinet, c.cnt_firstName clientname, round(sum(b.ClientBalance_Amount),2) amount
                from Trans_ClientBalance b join tbl_master_contact c on {string.Format(client, "b.ClientBalance_ClientID")}
                where {gate}='CHECK' and b.ClientBalance_CompanyID=@company and b.ClientBalance_FinYear=@year and b.ClientBalance_Account='{acct}'
                and date(b.ClientBalance_Date)<=@date group by c.cnt_internalId having sum(b.ClientBalance_Amount)<>0", p));
        foreach (var table in t)
            foreach (DataRow r in table.Rows)
                clients[r[1] + "\0" + r[0]] = r[0].ToString();
        foreach (var id in clients.Values) t[5].Rows.Add(id);
        return t;
    }
}
