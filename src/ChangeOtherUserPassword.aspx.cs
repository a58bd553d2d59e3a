/*
 * Lets a signed-in page set the password of another user. Page_Load focuses the login box and
 * wires a client-side lookup to each keystroke. The save handler checks page access and then
 * writes the new password to the user row whose id is in the hidden field.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessLogicLayer;

public partial class management_ChangeOtherUserPassword : System.Web.UI.Page
{
    /// <summary>
    /// Connection comes from the "DBConnectionDefault" app setting and is used for both the access
    /// check and the update.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    public string pageAccess = "";

    protected void Page_Load(object sender, EventArgs e)
    {

        txtLoginUser.Focus();
        txtLoginUser.Attributes.Add("onkeyup", "CallList(this,'user',event)");
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");

        }
        Page.ClientScript.RegisterStartupScript(GetType(), "heightL", "<script>height();</script>");
    }
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        oDBEngine.Call_CheckPageaccessebility(Request.Url.ToString());
        // Doubling single quotes keeps each value inside its SQL string literal. The row is chosen
        // by the hidden field's value, not by the text typed in txtLoginUser.
        oDBEngine.SetFieldValue("tbl_master_user", "user_password='" + TxtNewPassword.Text.Replace("'", "''") + "'", " user_id='" + txtLoginUser_hidden.Value.ToString().Replace("'", "''") + "'");
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript", "<script>alert('Changed Successfully !!')</script>");
        // Both password boxes are emptied after the success alert is queued.
        TxtConfirmPassword.Text = "";
        TxtNewPassword.Text = "";
    }
}
