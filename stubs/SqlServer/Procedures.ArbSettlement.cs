// Stand-in for Microsoft SQL Server: the stored procedures of the arbitrage final settlement
// (ArbFinalSettlementCom).
using System.Data;
using System.Xml.Linq;

public static partial class Procedures
{
    static readonly string[] ArbCols = { "BfPl", "CurrenctPl", "NetPl", "SharedPl", "SettelPl", "CfPl", "FixedCost", "OtherAdjustment" };
    static readonly string[] AfsCols = { "AFS_BfPl", "AFS_CurrentPl", "AFS_NetPl", "AFS_SharedPl", "AFS_SettelPl", "AFS_CfPl", "AFS_FixedCost", "AFS_OtherAdjustment" };

    // Without @FinalSett: one row per client of cycle @Cycleid (its saved settlement when there is
    // one, else computed: BfPl = the client's CfPl saved for the previous cycle, CurrenctPl = the sum
    // of its Trans_ArbPL entries dated within the cycle, SharedPl = CurrenctPl * share percent,
    // CfPl = NetPl - SharedPl). With @FinalSett (the rows as XML, see Converter.ConvertDataTableToXML):
    // stores them as the cycle's settlement, replacing an earlier one.
    public static IEnumerable<DataTable> Process_ArbPLFinalSettlementCOM(Db db, Args a)
    {
        var company = ("@company", a.Str("Companyid"));
        var cycle = ("@cycle", (object)a.Int("Cycleid"));
        if (a.Has("FinalSett"))
        {
            db.Exec("delete from Trans_ArbFinalSettlement where AFS_CompanyID=@company and AFS_CycleID=@cycle", company, cycle);
            foreach (var row in XElement.Parse(a.Str("FinalSett")).Elements())
            {
                var args = new List<(string, object)> { company, cycle, ("@year", a.Str("FinYear")), ("@seg", a.Str("Segmantid")), ("@user", a.Str("Useid")),
                    ("@client", (string)row.Element("Clientid")), ("@group", (string)row.Element("GroupCode")) };
                for (int i = 0; i < ArbCols.Length; i++) args.Add(("@" + ArbCols[i], (decimal?)row.Element(ArbCols[i]) ?? 0));
                db.Exec("insert into Trans_ArbFinalSettlement values (@company, @year, @cycle, @client, @group, @" + string.Join(", @", ArbCols) +
                    ", @seg, @user, getdate())", args.ToArray());
            }
            return Array.Empty<DataTable>();
        }
        var result = new DataTable();
        result.Columns.Add("Clientid");
        result.Columns.Add("GroupCode");
        foreach (var c in ArbCols) result.Columns.Add(c, typeof(decimal));
        var saved = db.Query("select AFS_ClientID, AFS_GroupCode, " + string.Join(", ", AfsCols) +
            " from Trans_ArbFinalSettlement where AFS_CompanyID=@company and AFS_CycleID=@cycle order by AFS_ClientID", company, cycle);
        foreach (DataRow r in saved.Rows)
            result.Rows.Add(r.ItemArray.Select((v, i) => i < 2 ? v : Math.Round(Convert.ToDecimal(v), 2)).ToArray());
        if (saved.Rows.Count > 0) return new[] { result };
        var prev = db.Scalar("select p.ArbCycle_ID from Master_ArbCycle p, Master_ArbCycle c where c.ArbCycle_ID=@cycle and p.ArbCycle_CompanyID=@company" +
            " and p.ArbCycle_EndDate < c.ArbCycle_StartDate order by p.ArbCycle_EndDate desc limit 1", company, cycle);
        var rows = db.Query(@"with pl as (select ArbPL_ClientID id, sum(ArbPL_Amount) amt from Trans_ArbPL, Master_ArbCycle
                where ArbCycle_ID=@cycle and ArbPL_CompanyID=@company and date(ArbPL_Date) between date(ArbCycle_StartDate) and date(ArbCycle_EndDate) group by ArbPL_ClientID),
            bf as (select AFS_ClientID id, AFS_CfPl amt from Trans_ArbFinalSettlement where AFS_CompanyID=@company and AFS_CycleID=@prev),
            ids as (select id from pl union select id from bf where amt<>0)
            select ids.id, ifnull(ArbClient_GroupCode,''), ifnull(bf.amt,0), ifnull(pl.amt,0), ifnull(ArbClient_SharePercent,0), ifnull(ArbClient_FixedCost,0)
            from ids left join pl on pl.id=ids.id left join bf on bf.id=ids.id
            left join Master_ArbClient on ArbClient_CompanyID=@company and ArbClient_ClientID=ids.id order by ids.id", company, cycle, ("@prev", prev));
        foreach (DataRow r in rows.Rows)
        {
            decimal bf = Convert.ToDecimal(r[2]), cur = Math.Round(Convert.ToDecimal(r[3]), 2), shared = Math.Round(cur * Convert.ToDecimal(r[4]) / 100, 2);
            result.Rows.Add(r[0], r[1], bf, cur, bf + cur, shared, 0m, bf + cur - shared, Convert.ToDecimal(r[5]), 0m);
        }
        return new[] { result };
    }

    // Removes cycle @Cycleid's saved settlement.
    public static IEnumerable<DataTable> Delete_ArbPLFinalSettlementCOM(Db db, Args a)
    {
        db.Exec("delete from Trans_ArbFinalSettlement where AFS_CompanyID=@company and AFS_CycleID=@cycle", ("@company", a.Str("Companyid")), ("@cycle", a.Int("Cycleid")));
        return Array.Empty<DataTable>();
    }
}
