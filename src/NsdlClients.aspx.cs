using System;
using System.Configuration;
using System.Web.UI.WebControls;
using BusinessLogicLayer;

// The start of the NSDL client editor: lists the NSDL clients; a pick opens the client's Groups
// tab, alone ("Groups only", with formtype) or with the other tabs.
public partial class management_NsdlClients : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]).Call_CheckPageaccessebility(Request.Url.ToString());
    }

    protected void ClientGrid_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        string internalId = ClientGrid.DataKeys[Convert.ToInt32(e.CommandArgument)].Value.ToString();
        Session["KeyVal_InternalID"] = internalId;
        Session["InternalId"] = internalId;
        Response.Redirect(e.CommandName == "GroupsOnly" ? "frmNsdlClients_Groups.aspx?formtype=1" : "frmNsdlClients_Groups.aspx");
    }
}
