/*
 * Sends the browser to a file under the parent folder, chosen from the query string. With "id",
 * the text after the last '~' is used, and an empty id alerts and closes the window. With "val",
 * the whole value is used.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class management_ViewFile : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        if (Request.QueryString["id"] != null)
        {

            string val = Request.QueryString["id"].ToString();
            if (val == "")
            {
                string blank = "<script language='javascript'>alert('No Image !');window.close();</script>";
                ClientScript.RegisterStartupScript(this.GetType(), "JScript", blank);

            }
            else
            {
                // LastIndexOf returns -1 when there is no '~', so Substring(0) keeps the whole
                // value. For example, "12~img/a.jpg" gives "img/a.jpg".
                int idx = val.LastIndexOf("~");
                string nam = val.Substring(idx + 1);
                Response.Redirect("../" + nam);

            }
        }
        // Response.Redirect ends the response, so this is reached after the id branch only when id
        // was empty.
        if (Request.QueryString["val"] != null)
        {
            Response.Redirect("../" + Request.QueryString["val"].ToString());
        }
    }
}
