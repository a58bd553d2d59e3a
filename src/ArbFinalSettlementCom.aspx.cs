/*
 * Loads arbitrage profit-and-loss rows for a chosen settlement cycle into GridFinalSettlement,
 * lets the user edit each row's settled and other-adjustment amounts, and saves the grid back to
 * the database. SettlementCycle fills the cycle list on the first request only. btnGenerate_Click
 * then either loads rows through ReportDisplay or runs Delete for the selected cycle. Each edit
 * posts back to a TextChanged handler that finds the row from the textbox's ClientID and
 * recomputes that row's carried-forward amount. btnProcessing2_Click reads every grid row back
 * into a table and sends it as XML, and it is the only step that saves the edits.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using BusinessLogicLayer;

public partial class management_ArbFinalSettlementCom : System.Web.UI.Page
{
    /// <summary>
    /// Query helper built from the default connection string; it is used only for the cycle lookup
    /// in SettlementCycle.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Used only by btnProcessing2_Click to turn the collected grid rows into the XML string passed
    /// to the save procedure.
    /// </summary>
    Converter oconverter = new Converter();
    /// <summary>
    /// Shared by ReportDisplay and Delete; each resets it before filling, so it holds only the
    /// latest procedure result for the current request.
    /// </summary>
    DataSet ds = new DataSet();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Registered on every request, postbacks included, so the client-side Page_Load function
        // runs after each render.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript", "<script language='javascript'>Page_Load();</script>");
        // The cycle list is bound only on the first request; on postbacks the dropdown keeps its
        // items and selection from view state, and rebinding here would reset the selection.
        if (!Page.IsPostBack)
        {
            SettlementCycle();
        }
    }

    private void SettlementCycle()
    {
        // Each cycle's text is its start and end dates in 'dd mon yyyy' form joined by ' To ', and
        // its value is the cycle ID; the session financial year goes into a SQL literal with
        // single quotes doubled.
        DataTable dt = oDBEngine.GetDataTable("Master_ArbCycle", "convert(varchar(11),ArbCycle_StartDate,106)+' To '+convert(varchar(11),ArbCycle_EndDate,106) as TextFeild,ArbCycle_ID as ValueFeild", "ArbCycle_FinYear='" + Session["LastFinYear"].ToString().Trim().Replace("'", "''") + "'");
        // With no cycles for the year nothing is bound.
        if (dt.Rows.Count > 0)
        {
            DdlCycle.DataSource = dt;
            DdlCycle.DataTextField = "TextFeild";
            DdlCycle.DataValueField = "ValueFeild";
            DdlCycle.DataBind();
            dt.Dispose();
        }
    }

    protected void btnGenerate_Click(object sender, EventArgs e)
    {
        // Option value '1' loads the report; every other value runs Delete for the selected cycle.
        if (dllGenerate.SelectedItem.Value.ToString().Trim() == "1")
        {
            ReportDisplay();
        }
        else
        {
            Delete();
        }
    }

    private void ReportDisplay()
    {
        // The adapter's Fill opens and closes this connection itself, so it is never opened
        // explicitly here.
        using (SqlConnection objSqlConnection = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand objSqlCommand = new SqlCommand();
            objSqlCommand.Connection = objSqlConnection;
            objSqlCommand.CommandText = "[Process_ArbPLFinalSettlementCOM]";
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            // Company and year come from the session and the cycle from the dropdown; this call
            // leaves out the @FinalSett XML that btnProcessing2_Click passes to the same
            // procedure.
            objSqlCommand.Parameters.AddWithValue("@Companyid", Session["LastCompany"].ToString().Trim());
            objSqlCommand.Parameters.AddWithValue("@FinYear", Session["LastFinYear"].ToString().Trim());
            objSqlCommand.Parameters.AddWithValue("@Cycleid", DdlCycle.SelectedItem.Value.ToString().Trim());
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = objSqlCommand;
            // Zero removes the command time limit, so a long-running procedure is waited for
            // indefinitely.
            objSqlCommand.CommandTimeout = 0;
            // Clears tables from an earlier Fill so that Tables[0] is this call's first result
            // set.
            ds.Reset();
            da.Fill(ds);
            da.Dispose();
            // Tables[0] requires the procedure to return a result set; when it has rows, the grid
            // is bound and the first data row's settled-amount textbox ID (row ctl02) goes to
            // fnAlert with code 2.
            if (ds.Tables[0].Rows.Count > 0)
            {
                GridFinalSettlement.DataSource = ds.Tables[0];
                GridFinalSettlement.DataBind();
                ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('2','GridFinalSettlement_ctl02_txtSettelPL');", true);
            }
            else
            {
                // With no rows the grid is not rebound, and code 1 is sent to fnAlert.
                ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('1','1');", true);
            }
        }
    }

    private void Delete()
    {
        using (SqlConnection objSqlConnection = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand objSqlCommand = new SqlCommand();
            objSqlCommand.Connection = objSqlConnection;
            objSqlCommand.CommandText = "[Delete_ArbPLFinalSettlementCOM]";
            objSqlCommand.CommandType = CommandType.StoredProcedure;
            objSqlCommand.Parameters.AddWithValue("@Companyid", Session["LastCompany"].ToString().Trim());
            objSqlCommand.Parameters.AddWithValue("@FinYear", Session["LastFinYear"].ToString().Trim());
            objSqlCommand.Parameters.AddWithValue("@Cycleid", DdlCycle.SelectedItem.Value.ToString().Trim());
            objSqlCommand.Parameters.AddWithValue("@Useid", Session["userid"].ToString().Trim());
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = objSqlCommand;
            objSqlCommand.CommandTimeout = 0;
            ds.Reset();
            // Fill is used here only to execute the procedure; none of the rows it may return are
            // read.
            da.Fill(ds);
            da.Dispose();
            // Code 5 is sent whenever Fill returns without an exception.
            ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('5','1');", true);
        }
    }

    protected void txtSettelPL_TextChanged(object sender, EventArgs e)
    {
        string S1 = ((TextBox)sender).Text.ToString();
        string ClientIDC = ((TextBox)sender).ClientID;
        string test = ClientIDC;
        // The ClientID is taken to have exactly the form GridFinalSettlement_ctlNN_txtSettelPL,
        // with three parts split on underscores.
        string[] words = test.Split('_');
        // b is the row part, e.g. 'ctl05'; the digits after its first three characters give NRow,
        // so NRow is 5.
        string b = words[1].ToString();

        // Single Row Index
        int NRow = Convert.ToInt32(b.Substring(3));
        int tRow = Convert.ToInt32(b.Substring(3, 1));

        // Data rows are numbered from ctl02, so NRow - 2 is the row's index in
        // GridFinalSettlement: ctl05 maps to Rows[3].
        TextBox txtSettelPL = ((TextBox)GridFinalSettlement.Rows[NRow - 2].FindControl("txtSettelPL"));
        Label lblNetPl = (Label)GridFinalSettlement.Rows[NRow - 2].FindControl("lblNetPl");
        Label lblSharedPl = (Label)GridFinalSettlement.Rows[NRow - 2].FindControl("lblSharedPl");
        Label lblCfPl = (Label)GridFinalSettlement.Rows[NRow - 2].FindControl("lblCfPl");
        TextBox txtOtherAddj = ((TextBox)GridFinalSettlement.Rows[NRow - 2].FindControl("txtOtherAddj"));

        // The settled amount is accepted only when its magnitude is at most the row's amount
        // before settlement (net - shared + other adjustment). Otherwise the settled amount is
        // reset to 0. The texts must parse as decimals.
        if (Math.Abs(Convert.ToDecimal(lblNetPl.Text) - Convert.ToDecimal(lblSharedPl.Text) + Convert.ToDecimal(txtOtherAddj.Text)) >= Math.Abs(Convert.ToDecimal(txtSettelPL.Text)))
        {
            string ClientIDN = null;
            // Builds the ClientID of the same column on the next row and keeps the two-digit form:
            // ctl05 becomes 'ctl0' + 6 = ctl06, ctl09 takes the else branch and gives 'ctl' + 10 =
            // ctl10, and ctl12 gives ctl13.
            if (Convert.ToInt32(b.Substring(3, 1)) == 0 && NRow + 1 < 10)
            {
                ClientIDN = words[0].ToString() + '_' + b.Substring(0, 4) + (NRow + 1) + '_' + words[2].ToString();
            }
            else
            {
                ClientIDN = words[0].ToString() + '_' + b.Substring(0, 3) + (NRow + 1) + '_' + words[2].ToString();
            }
            // When the value is accepted, the next row's control ID goes to fnAlert with code 2.
            ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('2','" + ClientIDN + "');", true);
        }
        else
        {
            // An out-of-range settled amount is replaced with 0, and this same textbox's ID goes
            // to fnAlert with code 3.
            txtSettelPL.Text = Convert.ToString(Convert.ToDecimal(0));
            ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('3','" + ClientIDC + "');", true);
        }
        // Recomputed after either branch as net - shared - settled + other; e.g. net 500, shared
        // 100, other 50 and settled 400 give 50, while settled 460 exceeds 450, is reset to 0 and
        // gives 450.
        lblCfPl.Text = Convert.ToString(Convert.ToDecimal(lblNetPl.Text) - Convert.ToDecimal(lblSharedPl.Text) - Convert.ToDecimal(txtSettelPL.Text) + Convert.ToDecimal(txtOtherAddj.Text));
    }

    protected void btnProcessing2_Click(object sender, EventArgs e)
    {
        // Saving is refused until the rows' current other adjustments total zero, for
        // example +100 on one row and -100 on another.
        decimal OtherAdj = 0;
        // Reads the posted textbox values, so an empty or non-numeric other adjustment throws
        // here.
        foreach (GridViewRow gRow in GridFinalSettlement.Rows)
            OtherAdj += Convert.ToDecimal(((TextBox)gRow.FindControl("txtOtherAddj")).Text);
        if (OtherAdj != 0)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('6','1');", true);
            return;
        }

        // Holds one row per grid row, in the column order used by the dr[0]..dr[9] assignments
        // below.
        DataTable dtJv = new DataTable();

        dtJv.Columns.Add(new DataColumn("Clientid", typeof(string)));
        dtJv.Columns.Add(new DataColumn("GroupCode", typeof(string)));
        dtJv.Columns.Add(new DataColumn("BfPl", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("CurrenctPl", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("NetPl", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("SharedPl", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("SettelPl", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("CfPl", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("FixedCost", typeof(decimal)));
        dtJv.Columns.Add(new DataColumn("OtherAdjustment", typeof(decimal)));

        foreach (GridViewRow gRow in GridFinalSettlement.Rows)
        {
            Label lblClientid = (Label)gRow.FindControl("lblClientid");
            Label lblGroupCode = (Label)gRow.FindControl("lblGroupCode");
            Label lblBfPl = (Label)gRow.FindControl("lblBfPl");
            Label lblCurrenctPl = (Label)gRow.FindControl("lblCurrenctPl");
            Label lblNetPl = (Label)gRow.FindControl("lblNetPl");
            Label lblSharedPl = (Label)gRow.FindControl("lblSharedPl");
            TextBox txtSettelPL = ((TextBox)gRow.FindControl("txtSettelPL"));
            Label lblCfPl = (Label)gRow.FindControl("lblCfPl");
            Label lblFixedCost = (Label)gRow.FindControl("lblFixedCost");
            TextBox txtOtherAddj = ((TextBox)gRow.FindControl("txtOtherAddj"));

            DataRow dr = dtJv.NewRow();
            // From index 2 on, text is assigned to decimal columns, so the DataRow converts it and
            // each value must parse as a decimal.
            dr[0] = lblClientid.Text.ToString().Trim();
            dr[1] = lblGroupCode.Text.ToString().Trim();
            dr[2] = lblBfPl.Text.ToString().Trim();
            dr[3] = lblCurrenctPl.Text.ToString().Trim();
            dr[4] = lblNetPl.Text.ToString().Trim();
            dr[5] = lblSharedPl.Text.ToString().Trim();
            dr[6] = txtSettelPL.Text.ToString().Trim();
            dr[7] = lblCfPl.Text.ToString().Trim();
            dr[8] = lblFixedCost.Text.ToString().Trim();
            dr[9] = txtOtherAddj.Text.ToString().Trim();
            dtJv.Rows.Add(dr);
        }

        // The XML layout is whatever Converter.ConvertDataTableToXML produces from dtJv's columns
        // and rows.
        String Strxml = oconverter.ConvertDataTableToXML(dtJv);
        String strconnectionstring = 

        System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"];
        // Unlike the adapter calls above, ExecuteNonQuery needs the connection opened explicitly;
        // the using block closes it if the call throws.
        using (SqlConnection _conn = new SqlConnection(strconnectionstring))
        {
            _conn.Open();
            // Same procedure as ReportDisplay, called here with @FinalSett, @Useid and @Segmantid
            // added.
            SqlCommand _cmd = new SqlCommand("[Process_ArbPLFinalSettlementCOM]", _conn);
            _cmd.CommandType = CommandType.StoredProcedure;
            _cmd.Parameters.AddWithValue("@FinalSett", Strxml);
            _cmd.Parameters.AddWithValue("@Companyid", Session["LastCompany"].ToString().Trim());
            _cmd.Parameters.AddWithValue("@FinYear", Session["LastFinYear"].ToString().Trim());
            _cmd.Parameters.AddWithValue("@Cycleid", DdlCycle.SelectedItem.Value.ToString().Trim());
            _cmd.Parameters.AddWithValue("@Useid", Session["userid"].ToString().Trim());
            _cmd.Parameters.AddWithValue("@Segmantid", Session["usersegid"].ToString().Trim());
            _cmd.ExecuteNonQuery();
            _conn.Close();
        }
        // Code 4 is sent only after ExecuteNonQuery returns without an exception.
        ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('4','1');", true);
    }

    protected void txtOtherAddj_TextChanged(object sender, EventArgs e)
    {
        string S1 = ((TextBox)sender).Text.ToString();
        string ClientIDC = ((TextBox)sender).ClientID;
        string test = ClientIDC;
        // Parses the ClientID the same way as txtSettelPL_TextChanged, but no range check follows,
        // so any other adjustment is accepted.
        string[] words = test.Split('_');
        string b = words[1].ToString();

        // Single Row Index
        int NRow = Convert.ToInt32(b.Substring(3));
        int tRow = Convert.ToInt32(b.Substring(3, 1));

        TextBox txtSettelPL = ((TextBox)GridFinalSettlement.Rows[NRow - 2].FindControl("txtSettelPL"));
        Label lblNetPl = (Label)GridFinalSettlement.Rows[NRow - 2].FindControl("lblNetPl");
        Label lblSharedPl = (Label)GridFinalSettlement.Rows[NRow - 2].FindControl("lblSharedPl");
        Label lblCfPl = (Label)GridFinalSettlement.Rows[NRow - 2].FindControl("lblCfPl");
        TextBox txtOtherAddj = ((TextBox)GridFinalSettlement.Rows[NRow - 2].FindControl("txtOtherAddj"));
        string ClientIDN = null;
        // The next-row ID is built as in txtSettelPL_TextChanged; words[2] here is txtOtherAddj,
        // so it names the next row's other-adjustment box.
        if (Convert.ToInt32(b.Substring(3, 1)) == 0 && NRow + 1 < 10)
        {
            ClientIDN = words[0].ToString() + '_' + b.Substring(0, 4) + (NRow + 1) + '_' + words[2].ToString();
        }
        else
        {
            ClientIDN = words[0].ToString() + '_' + b.Substring(0, 3) + (NRow + 1) + '_' + words[2].ToString();
        }
        // The carry-forward uses the row's current settled amount, which is not checked again
        // against the new adjustment.
        lblCfPl.Text = Convert.ToString(Convert.ToDecimal(lblNetPl.Text) - Convert.ToDecimal(lblSharedPl.Text) - Convert.ToDecimal(txtSettelPL.Text) + Convert.ToDecimal(txtOtherAddj.Text));
        ScriptManager.RegisterStartupScript(this, GetType(), "fnAlert", "fnAlert('2','" + ClientIDN + "');", true);
    }
}
