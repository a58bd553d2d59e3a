/*
 * Looks up a sub-brokerage setup id and passes it, with the client id, name and Addurl from the
 * query string, to the client FillValues function. The CL option searches by the client id in the
 * query string. The default option searches by the contact held in txtGroupName_hidden. Both
 * searches are limited to the session's company and segment and take the newest row. Every value
 * placed in these scripts passes through JsEncode.
 */
#region NameSpaces

using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;

using DevExpress.Web.ASPxGridView;
using BusinessLogicLayer;
using DevExpress.Web.ASPxEditors;
#endregion NameSpaces

public partial class management_subbrkgsetup2 : System.Web.UI.Page
{
    DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);

    private static string JsEncode(string value)
    {
        if (value == null)
            return string.Empty;
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            switch (c)
            {
                case '\\': sb.Append("\\\\"); break;
                case '\'': sb.Append("\\'"); break;
                case '"': sb.Append("\\\""); break;
                case '\r': sb.Append("\\r"); break;
                case '\n': sb.Append("\\n"); break;
                case '<': sb.Append("\\u003c"); break;
                case '>': sb.Append("\\u003e"); break;
                case '&': sb.Append("\\u0026"); break;
                default:
                    if (c < 0x20 || c == '\u2028' || c == '\u2029')
                        sb.AppendFormat("\\u{0:x4}", (int)c);
                    else
                        sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        if (!IsPostBack)
        {
            
            // rowcount=no selects the default option and shows the add view. Any other value,
            // including none, starts on the CL view. This setup runs only on the first load.
            if (Request.QueryString["rowcount"] == "no")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "jScript", "<script language='javascript'>ShowFunctionWithAdd();</script>");
                radDeft.Checked = true;
                radCl.Checked = false;
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "jScript", "<script language='javascript'>ShowFunction('CL');</script>");
            }




            radCl.Attributes.Add("onclick", "ShowFunction('CL');");
            radDeft.Attributes.Add("onclick", "ShowFunction('DF')");
            // btnOk_Click reads the contact id from txtGroupName_hidden, not from this text box.
            txtGroupName.Attributes.Add("onkeyup", "CallAjax(this,'SubBrokerageName',event,'ALL')");
        }
    }
    protected void btnOk_Click(object sender, EventArgs e)
    {
        if (radCl.Checked == true)
        {
            // Takes the single newest setup by create time for this client, company and segment,
            // with quotes doubled for the SQL literals. A first cell of "n" is treated as no
            // match, and then no script is registered.
            string[,] check = oDBEngine.GetFieldValue("config_subbrokeragemain", "top 1 subbrokeragemain_ID", "subbrokeragemain_contactid='" + Request.QueryString["clientid"].ToString().Replace("'", "''") + "' and subbrokeragemain_CompanyID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' and subbrokeragemain_Segment='" + Session["usersegid"].ToString().Replace("'", "''") + "'", 1, "subbrokeragemain_CreateDateTime desc");
            if (check[0, 0] != "n")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "JS", "<script language='javascript'>FillValues('" + JsEncode(check[0, 0].ToString()) + "','" + JsEncode(Request.QueryString["clientid"].ToString()) + "','" + JsEncode(Request.QueryString["clientname"].ToString()) + "','" + JsEncode(Request.QueryString["Addurl"].ToString()) + "','sameclient');</script>");
            }
        }
        // Both branches register under type and key "JS". If both radios were checked, only the
        // first script would be emitted, since RegisterStartupScript ignores a repeated key.
        if (radDeft.Checked == true)
        {
            // An empty hidden value skips the lookup and sends setup id 0 with 'sameclient', the
            // same call btnCancel_Click makes.
            if (txtGroupName_hidden.Value != "")
            {
                // The stored contact id is trimmed on both sides before comparing, and the typed
                // value is trimmed too, so padded values still match.
                string[,] result = oDBEngine.GetFieldValue("config_subbrokeragemain", "top 1 subbrokeragemain_ID", " ltrim(rtrim(subbrokeragemain_contactid))='" + txtGroupName_hidden.Value.Trim().Replace("'", "''") + "' and subbrokeragemain_CompanyID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' and subbrokeragemain_Segment='" + Session["usersegid"].ToString().Replace("'", "''") + "'", 1, " subbrokeragemain_CreateDateTime desc");
                if (result[0, 0] != "n")
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "JS", "<script language='javascript'>FillValues('" + JsEncode(result[0, 0].ToString()) + "','" + JsEncode(Request.QueryString["clientid"].ToString()) + "','" + JsEncode(Request.QueryString["clientname"].ToString()) + "','" + JsEncode(Request.QueryString["Addurl"].ToString()) + "','otherclient');</script>");
                }
            }
            else
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "JS", "<script language='javascript'>FillValues('0','" + JsEncode(Request.QueryString["clientid"].ToString()) + "','" + JsEncode(Request.QueryString["clientname"].ToString()) + "','" + JsEncode(Request.QueryString["Addurl"].ToString()) + "','sameclient');</script>");
            }
        }
    }
    /// <summary>
    /// Cancel always reports setup id 0 and 'sameclient' for the client in the query string.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Page.ClientScript.RegisterStartupScript(GetType(), "JS", "<script language='javascript'>FillValues('0','" + JsEncode(Request.QueryString["clientid"].ToString()) + "','" + JsEncode(Request.QueryString["clientname"].ToString()) + "','" + JsEncode(Request.QueryString["Addurl"].ToString()) + "','sameclient');</script>");
    }
}
