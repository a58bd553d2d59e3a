// Stand-in for Microsoft SQL Server (a TDS server over SQLite).
// This file: the depository pages' procedure and table function: Delete_ExtempedISINNumber
// (ISINPopUp) and cdslBillGroupChecking (cdsl_NotAllocaed).
using System.Data;
using System.Globalization;

public static partial class Procedures
{
    // Removes one exempted ISIN from its group.
    public static IEnumerable<DataTable> Delete_ExtempedISINNumber(Db db, Args a)
    {
        db.Exec("delete from Config_DPExemptISIN where DPExemptISIN_ID = @id", ("id", a.Str("DPExemptISIN_ID")));
        return Array.Empty<DataTable>();
    }
}

public static partial class TableFunctions
{
    // (from, to, group, dp): the CDSL accounts of DP dp (all when empty) open on the day 'to' that
    // have no allocation to bill group 'group' (any group when empty or ALL) overlapping from..to.
    public static DataTable cdslBillGroupChecking(Db db, string[] args)
    {
        string from = DateTime.Parse(args[0], CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss");
        string to = DateTime.Parse(args[1], CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss");
        string group = args[2].Trim().ToUpperInvariant() == "ALL" ? "" : args[2].Trim();
        return db.Query(@"select CDSLClients_BOID as BOID, CDSLClients_DPID as DPID, CDSLClients_Name as Name
            from Master_CDSLClients c
            where (@dp = '' or CDSLClients_DPID = @dp) and CDSLClients_OpenDate <= @to
              and not exists (select 1 from Trans_CDSLBillGroup g where g.CDSLBillGroup_BOID = c.CDSLClients_BOID
                  and (@group = '' or g.CDSLBillGroup_GroupCode = @group)
                  and g.CDSLBillGroup_FromDate <= @to and g.CDSLBillGroup_ToDate >= @from)
            order by CDSLClients_BOID",
            ("from", from), ("to", to), ("group", group), ("dp", args[3].Trim()));
    }
}
