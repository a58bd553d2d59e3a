/*
 * Shows the rows returned by the SQL function dbo.cdslBillGroupChecking for values passed in the
 * query string, and exports the grid in a format picked from cmbExport. The grid is bound on every
 * request, so an export postback writes freshly queried rows.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxGridView.Export;
using BusinessLogicLayer;

public partial class management_cdsl_NotAllocaed : System.Web.UI.Page
{
    DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    protected void Page_Load(object sender, EventArgs e)
    {
        bindGrid();
    }

    private void bindGrid()
    {
        string dpType = Request.QueryString["dp"];
        // The 'value' parameter must hold at least three comma-separated parts after slashes
        // become spaces; each part and dp are quoted into the call with single quotes doubled, and
        // a missing dp becomes ''.
        string sValue = Server.UrlDecode(Request.QueryString["value"]).Replace("/", " ");

        string[] yearArray = sValue.Split(',');

        gridUnAllocated.DataSource = oDBEngine.GetDataTable("dbo.cdslBillGroupChecking('" + yearArray[0].Replace("'", "''") + "', '" + yearArray[1].Replace("'", "''") + "', '" + yearArray[2].Replace("'", "''") + "', '" + (dpType ?? "").Replace("'", "''") + "')", " *", null);
        gridUnAllocated.DataBind();
    }

    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        int index = Int32.Parse(cmbExport.SelectedItem.Value.ToString());
        // Values 1 to 4 choose PDF, XLS, RTF or CSV; any other number writes nothing.
        switch (index)
        {
            case 1:
                exporter.WritePdfToResponse();
                break;
            case 2:
                exporter.WriteXlsToResponse();
                break;
            case 3:
                exporter.WriteRtfToResponse();
                break;
            case 4:
                exporter.WriteCsvToResponse();
                break;
        }
    }
}
