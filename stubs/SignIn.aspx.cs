// Stand-in for the product's sign-in service (not rebuilt): login id and password against
// tbl_master_user; on success it fills the session keys the pages read from that user's row and
// returns to the page asked for. The licence's expiry date comes from a licence source that is
// not part of this project; its stand-in always refuses, so ExpireDate is 1900-01-01.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

public partial class stubs_SignIn : System.Web.UI.Page
{
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        DataTable dt = new DataTable();
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlDataAdapter da = new SqlDataAdapter("select * from tbl_master_user where user_loginId = @login and user_password = @password", con))
        {
            da.SelectCommand.Parameters.AddWithValue("@login", txtLogin.Text.Trim());
            da.SelectCommand.Parameters.AddWithValue("@password", txtPassword.Text);
            da.Fill(dt);
        }
        if (dt.Rows.Count == 0)
        {
            lblMessage.Text = "Wrong login id or password.";
            return;
        }
        DataRow user = dt.Rows[0];
        Session["userid"] = user["user_id"].ToString();
        Session["usergoup"] = user["user_group"].ToString();
        Session["LastCompany"] = user["user_company"].ToString();
        Session["LastFinYear"] = user["user_finYear"].ToString();
        Session["usersegid"] = user["user_segmentId"].ToString();
        Session["userlastsegment"] = user["user_lastSegment"].ToString();
        Session["ExchangeSegmentID"] = user["user_exchangeSegmentId"].ToString();
        Session["userbranchHierarchy"] = user["user_branchHierarchy"].ToString();
        Session["ExpireDate"] = new DateTime(1900, 1, 1).ToString("yyyy-MM-dd");
        string back = Request.QueryString["ReturnUrl"];
        if (!string.IsNullOrEmpty(back) && back.StartsWith("/") && !back.StartsWith("//"))
            Response.Redirect(back);
        lblMessage.Text = "Signed in as " + user["user_name"] + ".";
    }
}
