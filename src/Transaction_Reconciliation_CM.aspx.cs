/*
 * Shows reconciliation results for an imported transaction file. Page_Load reads the file name,
 * dpId, benId and version from the query string on every request and calls bindGrid("all").
 * bindGrid runs a stored procedure and binds its three result tables to the customer, product and
 * file grids. A grid callback changes that grid's filter state, then runs the procedure again and
 * rebinds only the grid it names. bindGrid relies on Page_Load having set the request fields
 * first.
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
using DevExpress.Web.ASPxTabControl;
using DevExpress.Web.ASPxGridView;
using BusinessLogicLayer;

public partial class management_Transaction_Reconciliation_CM : System.Web.UI.Page
{
    /// <summary>
    /// Built with an empty connection string and used here only for the page access check.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(String.Empty);
    private DataSet ds;
    private string seg;

    public string UploadPath, path;
    public string FilePathN, dpId, benId, version;
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The access check runs on the first load, and also on any postback made after the session
        // has lost its userid.
        if (!IsPostBack || Session["userid"] == null)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }

    }
    protected void Page_Load(object sender, EventArgs e)
    {

        // GetFileName keeps only the last segment of the decoded value. For example, "dir/x.csv"
        // becomes "x.csv" joined to the SaveCSVsql folder.
        FilePathN = System.IO.Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], System.IO.Path.GetFileName(Server.UrlDecode(Request.QueryString["FilePathN"])));
        dpId = Server.UrlDecode(Request.QueryString["dpId"]);
        benId = Server.UrlDecode(Request.QueryString["benId"]);
        version = Server.UrlDecode(Request.QueryString["version"]);


        // The four values are shown joined with no separator.
        QueryStr.Text = FilePathN + dpId + benId + version;

        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SignOff", "<script>SignOff();</script>");

        }
        seg = System.Web.HttpContext.Current.Session["ExchangeSegmentID"].ToString();


        Page.ClientScript.RegisterStartupScript(GetType(), "JS", "<script language='javascript'>pageload();</script>");
        // On a grid callback this runs first, so the procedure runs once here and again in
        // grid_CustomCallback.
        bindGrid("all");
    }



    #region bind Grid
    /// <summary>
    /// "cust", "prod" and "file" bind Tables[0], [1] and [2] respectively, and "all" binds all
    /// three. Any other value still runs the procedure but binds nothing. The "all" and "file"
    /// cases need the procedure to return at least three result sets.
    /// </summary>
    protected void bindGrid(string type)
    {
        using (var sqlConnection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["crmConnectionString"].ToString()))
        {
            using (var sqlCommand = new System.Data.SqlClient.SqlDataAdapter("sp_Import_NsdlDematTransactions_Rec", sqlConnection))
            {
                sqlCommand.SelectCommand.Parameters.AddWithValue("@file_path", FilePathN);
                sqlCommand.SelectCommand.Parameters.AddWithValue("@file_name", "");
                sqlCommand.SelectCommand.Parameters.AddWithValue("@userid", Session["userid"].ToString());
                sqlCommand.SelectCommand.Parameters.AddWithValue("@dpid", dpId);
                sqlCommand.SelectCommand.Parameters.AddWithValue("@benid", benId);
                sqlCommand.SelectCommand.Parameters.AddWithValue("@version", version);
                sqlCommand.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                // A timeout of 0 lets the command wait with no time limit.
                sqlCommand.SelectCommand.CommandTimeout = 0;
                sqlConnection.Open();
                ds = new System.Data.DataSet();
                ds.Reset();
                // Fill puts each result set from the procedure into its own table, in order,
                // starting at Tables[0].
                sqlCommand.Fill(ds);
                sqlCommand.Dispose();
            }
            GC.Collect();
        }
        if (type == "cust")
        {
            gridCustomer.DataSource = ds.Tables[0];
            gridCustomer.DataBind();
        }
        else if (type == "prod")
        {
            gridProduct.DataSource = ds.Tables[1];
            gridProduct.DataBind();
        }
        else if (type == "file")
        {
            gridFile.DataSource = ds.Tables[2];
            gridFile.DataBind();
        }
        else if (type == "all")
        {
            gridCustomer.DataSource = ds.Tables[0];
            gridCustomer.DataBind();
            gridProduct.DataSource = ds.Tables[1];
            gridProduct.DataBind();
            gridFile.DataSource = ds.Tables[2];
            gridFile.DataBind();
        }
    }
    /// <summary>
    /// e.Parameters has the form "grid~action". For example, "prod~s" turns on the product filter
    /// row, and "cust~All" clears the customer filter expression. Any other action leaves the
    /// settings unchanged but still rebinds.
    /// </summary>
    protected void grid_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {


        string pValue = e.Parameters;
        string[] value = pValue.Split('~');

        if (value[0] == "cust")
        {
            if (value[1] == "s")
            {
                gridCustomer.Settings.ShowFilterRow = true;
            }
            else if (value[1] == "All")
            {
                gridCustomer.FilterExpression = string.Empty;
            }

        }
        else if (value[0] == "prod")
        {
            if (value[1] == "s")
            {
                gridProduct.Settings.ShowFilterRow = true;
            }
            else if (value[1] == "All")
            {
                gridProduct.FilterExpression = string.Empty;
            }


        }
        else if (value[0] == "file")
        {
            if (value[1] == "s")
            {
                gridFile.Settings.ShowFilterRow = true;
            }
            else if (value[1] == "All")
            {
                gridFile.FilterExpression = string.Empty;
            }


        }

        // Rebinding after the settings change means the grid named in the parameter returns
        // refreshed data.
        bindGrid(value[0]);

    }

}
#endregion
