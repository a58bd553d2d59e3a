<%@ WebHandler Language="C#" Class="List" %>
// The suggestion lists' endpoint: ?type=<list>&q=<typed text>&extra=<list's own argument>;
// answers one "id|text" line per match.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

public class List : IHttpHandler, IReadOnlySessionState
{
    static readonly Dictionary<string, string> Lists = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { "user", "select top 10 user_id, user_loginId + ' / ' + user_name from tbl_master_user where user_loginId like @q or user_name like @q order by user_loginId" },
        { "MarginClients", "select top 10 cnt_internalId, cnt_firstName + ' [' + cnt_internalId + ']' from tbl_master_contact where cnt_internalId like 'CL%' and (cnt_firstName like @q or cnt_internalId like @q) order by cnt_firstName" },
        { "MarginScrips", "select top 10 Scrips_ID, Scrips_Name + ' [' + Scrips_ISIN + ']' from Master_Scrips where Scrips_Name like @q or Scrips_ISIN like @q order by Scrips_Name" },
        { "MarginSegment", "select top 10 exch_internalId, isnull(exh_shortName + '-' + exch_segmentId, exch_membershiptype) from tbl_master_companyExchange left join tbl_master_Exchange on exh_cntId = exch_exchId where isnull(exh_shortName + '-' + exch_segmentId, exch_membershiptype) like @q" },
        { "MarginGroup", "select top 10 gpm_id, gpm_description from tbl_master_groupMaster where gpm_description like @q and (@extra = '0' or gpm_type = @extra) order by gpm_description" },
        { "MarginBranch", "select top 10 branch_id, branch_description from tbl_master_branch where branch_description like @q order by branch_description" },
        { "GetMailId", "select top 10 cnt_internalId, cnt_firstName + ' [' + eml_email + ']' from tbl_master_contact join tbl_master_email on eml_cntId = cnt_internalId where cnt_internalId like 'EM%' and (cnt_firstName like @q or eml_email like @q) order by cnt_firstName" },
        { "SubBrokerageName", "select top 10 subbrokeragemain_contactid, max(subbrokeragemain_ContactName) from config_subbrokeragemain where subbrokeragemain_ContactName like @q or subbrokeragemain_contactid like @q group by subbrokeragemain_contactid order by 2" },
    };

    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        string sql;
        if (context.Session["userid"] == null || !Lists.TryGetValue(context.Request.QueryString["type"] ?? "", out sql))
            return;
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlCommand cmd = new SqlCommand(sql, con))
        {
            cmd.Parameters.AddWithValue("@q", "%" + context.Request.QueryString["q"] + "%");
            cmd.Parameters.AddWithValue("@extra", context.Request.QueryString["extra"] ?? "");
            con.Open();
            using (SqlDataReader r = cmd.ExecuteReader())
                while (r.Read())
                    context.Response.Write(r[0] + "|" + r[1] + "\n");
        }
    }
}
