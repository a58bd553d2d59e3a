/*
 * Shows the ISIN records linked to the group id in the query string, reading NSDL or CDSL master
 * data according to the user's last segment. A row can be deleted through a stored procedure. The
 * grid is rebound on every load, callback and delete, so it shows the table as of that request.
 */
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
using DevExpress.Web.ASPxGridView;
using BusinessLogicLayer;

public partial class management_ISINPopUp : System.Web.UI.Page
{
    DBEngine oDBEngine = new DBEngine(string.Empty);
    protected string Id;
    /// <summary>
    /// The access check runs on first load or when the session has no userid, passing the full
    /// request URL.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!(IsPostBack) || Session["userid"] == null)
        {
            string PageTitle = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageTitle);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!(IsPostBack))
        {
            Session["addedituser"] = "";
        }
        // The id query value must be present, or this line throws. The id is kept in HiddenField1
        // and the segment in HiddenField2, which fillGrid reads.
        Id = Request.QueryString["id"].ToString();
        HiddenField1.Value = Id;
        HiddenField2.Value = HttpContext.Current.Session["userlastsegment"].ToString();
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        Page.ClientScript.RegisterStartupScript(GetType(), "heightPL", "<script>height();</script>");
        fillGrid();
    }
    public void fillGrid()
    {
        // Single quotes are doubled so the id stays inside the SQL string literal: O'1 becomes
        // O''1.
        string Id1 = Convert.ToString(Id).Replace("'", "''");
        DataTable dt = new DataTable();
        // Segment "9" joins the NSDL master and builds the name as company name, hyphen, short
        // name. Segment "10" joins the CDSL master. Any other segment leaves dt an empty table, so
        // the grid shows no rows.
        if (HiddenField2.Value.ToString() == "9")
            dt = oDBEngine.GetDataTable("select ms.NSDLISIN_Number [ISINNumber],ms.NSDLISIN_CompanyName+'-'+ms.NSDLISIN_ShortName [ShortName],det.DPExemptISIN_MainID [GroupId],det.DPExemptISIN_ID [ISIN_ID] from Config_DPExemptISIN as det,Master_NSDLISIN ms where ms.NSDLISIN_Number=det.DPExemptISIN_ISIN and det.DPExemptISIN_MainID = '" + Id1 + "'");
        else if (HiddenField2.Value.ToString() == "10")
            dt = oDBEngine.GetDataTable("select ms.CDSLISIN_Number [ISINNumber],ms.CDSLISIN_ShortName [ShortName],det.DPExemptISIN_MainID [GroupId],det.DPExemptISIN_ID [ISIN_ID] from Config_DPExemptISIN as det,Master_CDSLISIN ms where ms.CDSLISIN_Number=det.DPExemptISIN_ISIN and det.DPExemptISIN_MainID = '" + Id1 + "'");
        userGrid.DataSource = dt.DefaultView;
        userGrid.DataBind();
    }
    protected void userGrid_RowCommand(object sender, ASPxGridViewRowCommandEventArgs e)
    {
        // The row's key value is passed as @DPExemptISIN_ID. The using blocks dispose the command
        // and connection before the grid is rebound.
        string id = e.KeyValue.ToString();
        using (SqlConnection con = new SqlConnection(ConfigurationSettings.AppSettings["DBConnectionDefault"]))
        {
            con.Open();
            using (SqlCommand command = new SqlCommand("Delete_ExtempedISINNumber", con))
            {
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@DPExemptISIN_ID", SqlDbType.VarChar).Value = id;
                command.ExecuteNonQuery();
            }
        }
        fillGrid();
    }
    protected void userGrid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        fillGrid();
    }
    protected void userGrid_CustomJSProperties(object sender, ASPxGridViewClientJSPropertiesEventArgs e)
    {
        // Sets cpHeight to "1" on the client grid object on each render.
        e.Properties["cpHeight"] = "1";
    }
}
