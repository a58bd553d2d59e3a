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
