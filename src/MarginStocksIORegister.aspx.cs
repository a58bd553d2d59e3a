/*
 * Runs and presents a margin stock collateral report in an ASP.NET page. Filter controls and
 * client-side pickers fill session-backed id lists (Scrip, Clients, Segment, Group, Branch,
 * SubClients); the pickers reach the server through the RaiseCallbackEvent/GetCallbackResult pair.
 * btn_show_Click refreshes Segment, and procedure refreshes Clients, calls the stored procedure
 * and caches its result sets in the session DataSet ds; ddldistinct then lists the distinct
 * clients or accounts in cmbclient and sets LastPage. bind_Details renders the entry at
 * CurrentPage through selection and the fn_htmlReport methods, and the paging buttons move
 * CurrentPage between 0 and LastPage. The export and mail handlers walk cmbclient's entries
 * against the same cached tables, building DataTables for Excel or PDF, or HTML bodies for
 * oDBEngine.SendReportSt.
 */
#region UsingDirectives
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.SqlClient;
using DevExpress.Web.ASPxGridView;
using BusinessLogicLayer;
#endregion

public partial class Reports_MarginStocksIORegister : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{

    /// <summary>
    /// Zero-based position in cmbclient of the client or account currently rendered. It is kept in
    /// ViewState so the paging buttons can move on from the last value on the next postback. Before
    /// anything is stored, the getter returns 0. Values are read back through Convert.ToInt16, so
    /// the usable range is that of a short, up to 32767.
    /// </summary>
    public int CurrentPage
    {
        get
        {
            if (ViewState["CurrentPage"] == null)
                return 0;
            else
                return Convert.ToInt16(ViewState["CurrentPage"].ToString());
        }
        set { ViewState["CurrentPage"] = value; }
    }

    /// <summary>
    /// Highest index CurrentPage may take. ddldistinct writes it as the number of distinct entries
    /// minus one: five entries give 4, one entry gives 0, and none gives -1.
    /// ShowHidePreviousNext_of_Clients hides the paging buttons for 0 and -1, and ASPxNext_Click
    /// and ASPxLast_Click use it as the upper bound. Like CurrentPage, it is kept in ViewState and
    /// read back through Convert.ToInt16.
    /// </summary>
    public int LastPage
    {
        get
        {
            if (ViewState["LastPage"] == null)
                return 0;
            else
                return Convert.ToInt16(ViewState["LastPage"].ToString());
        }
        set { ViewState["LastPage"] = value; }
    }

    /// <summary>
    /// Formatting helper for the date edit format, the displayed report date and the number strings
    /// in the HTML and export rows. The page creates a new instance on each request.
    /// </summary>
    BusinessLogicLayer.Converter oconverter = new BusinessLogicLayer.Converter();
    /// <summary>
    /// Data access object built from the DBConnectionDefault app setting. procedure reads the same
    /// setting to open its own SqlConnection for the stored procedure, so both reach the same
    /// database.
    /// </summary>
    BusinessLogicLayer.DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Export helper. export_rpt0 and export_rpt3 hand it their built DataTables, and it writes
    /// them out as Excel or PDF according to ddlExport.
    /// </summary>
    ExcelFile objExcel = new ExcelFile();

    #region ICallback Single Select-Deselect Member
    /// <summary>
    /// Handles client callbacks shaped as 'Kind~item,item,...'. It folds the items into two comma
    /// lists: temp holds ids only, and temp1 holds ids with their display text. The kind then
    /// decides which session property receives temp and what text GetCallbackResult sends back
    /// through data. Both lists are rebuilt from scratch on each callback, so a new selection
    /// replaces the previous one instead of adding to it.
    /// </summary>
    string data; void System.Web.UI.ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
    {

        string temparg = eventArgument.ToString();
        // main[0] names the picker kind and main[1] carries its items. An argument with no '~' has
        // no main[1], and that access throws IndexOutOfRangeException before anything is stored.
        string[] main = temparg.Split('~');

        // Items are separated by commas, so a display text that itself contains a comma is split
        // across two items.
        string[] parameter = main[1].Split(',');
        string temp = "";
        string temp1 = "";

        for (int i = 0; i < parameter.Length; i++)
        {
            // Every kind except Clients takes items as 'id;text': temp gathers the ids and temp1
            // the id;text pairs. Each item must contain a ';' or readValue[1] throws. For
            // 'Scrips~10;ABC,11;XYZ' this yields temp '10,11' and temp1 '10;ABC,11;XYZ'.
            if (main[0] != "Clients")
            {

                string[] readValue = parameter[i].Split(';');

                // An empty temp marks the first item, which starts both lists without a leading
                // comma; later items are appended after a comma.
                if (temp == "")
                {
                    temp = readValue[0];
                    temp1 = readValue[0] + ";" + readValue[1];
                }
                else
                {
                    temp = temp + "," + readValue[0];
                    temp1 = temp1 + "," + readValue[0] + ";" + readValue[1];
                }
            }
            else
            {
                // Client items look like 'id-suffix;name'. The id is everything before the first
                // '-', wrapped in single quotes so the list has the same quoted form as the lists
                // fn_Client builds for SQL in(...) clauses. With 'CL01-A;Ann,CL02-B;Bob', temp
                // becomes 'CL01','CL02' and temp1 becomes 'CL01';Ann,'CL02';Bob.
                string[] Details = parameter[i].Split(';');
                string[] Id = Details[0].Split('-');
                if (temp == "")
                {
                    if (main[0] == "EM")
                    {
                        temp = Id[0];
                    }
                    else
                    {
                        temp = "'" + Id[0] + "'";
                        temp1 = "'" + Id[0] + "';" + Details[1];
                    }
                }
                else
                {
                    if (main[0] == "EM")
                    {
                        temp = temp + "," + Id[0];
                    }
                    temp = temp + ",'" + Id[0] + "'";
                    temp1 = temp1 + ",'" + Id[0] + "';" + Details[1];
                }
            }
        }
        // The kind decides where the list goes. Scrips, Clients and Segment store temp in the
        // session and echo the id;text pairs back to the browser. Group and Branch store and echo
        // the bare id list. EM stores the ids in SubClients, which Button1_Click reads as extra
        // mail recipients, and does not assign data. Kinds not listed here change nothing in the
        // session.
        if (main[0] == "Scrips")
        {
            Scrip = temp; data = "Scrips~" + temp1;
        }
        if (main[0] == "Clients")
        { Clients = temp; data = "Clients~" + temp1; }
        if (main[0] == "Segment")
        {
            Segment = temp;
            data = "Segment~" + temp1;
        }
        if (main[0] == "Group")
        {
            Group = temp;
            data = "Group~" + temp;
        }
        if (main[0] == "Branch")
        { Branch = temp; data = "Branch~" + temp; }
        if(main[0] == "EM")
        {
            SubClients = temp;
        }
    }

    /// <summary>
    /// ASP.NET calls this after RaiseCallbackEvent in the same callback request, so it returns
    /// whatever text that method put in data. The client-side ReceiveServerData or ReceiveSvrData
    /// function registered in Page_Load receives it, depending on whether CallServer or CallServer1
    /// started the call.
    /// </summary>
    string System.Web.UI.ICallbackEventHandler.GetCallbackResult()
    {
        return data;
    }

    #endregion

    // Each user's report and selections, kept in the session so that the next postback or callback sees them.
    private DataSet ds { get { return (DataSet)(Session["MarginStocks.ds"] ?? (Session["MarginStocks.ds"] = new System.Data.DataSet())); } }
    /// <summary>
    /// Distinct client or account values behind cmbclient. ddldistinct writes it, and bind_Details
    /// reads it for the record count. When the session holds nothing, the getter returns a fresh
    /// empty table without storing it, so Rows.Count reads 0 rather than throwing.
    /// </summary>
    private DataTable distinctclient { get { return (DataTable)Session["MarginStocks.distinctclient"] ?? new DataTable(); } set { Session["MarginStocks.distinctclient"] = value; } }
    DataTable dtEmail = new DataTable();
    private string Scrip { get { return (string)Session["MarginStocks.Scrip"]; } set { Session["MarginStocks.Scrip"] = value; } }
    /// <summary>
    /// Comma-separated segment ids. date() sets it to the user's current segment, fn_Segment
    /// replaces it with all segments the company query returns when rdbSegmentAll is checked, and
    /// the Segment callback overwrites it with the picked ids. BindDPAccounts and procedure read
    /// it, and btn_show_Click stops when it is null.
    /// </summary>
    private string Segment { get { return (string)Session["MarginStocks.Segment"]; } set { Session["MarginStocks.Segment"] = value; } }
    /// <summary>
    /// Employee ids picked through the EM callback; Button1_Click reads them as additional mail
    /// recipients. The getter turns a missing session value into an empty string, so callers
    /// compare with an empty string rather than testing for null.
    /// </summary>
    private string SubClients { get { return (string)Session["MarginStocks.SubClients"] ?? ""; } set { Session["MarginStocks.SubClients"] = value; } }
    private string Clients { get { return (string)Session["MarginStocks.Clients"]; } set { Session["MarginStocks.Clients"] = value; } }
    /// <summary>
    /// Group master ids from the Group callback. fn_Client runs them through SafeIdList before
    /// placing them in a SQL in(...) list, and btnhide_Click binds the group types only while this
    /// is null.
    /// </summary>
    private string Group { get { return (string)Session["MarginStocks.Group"]; } set { Session["MarginStocks.Group"] = value; } }
    private string Branch { get { return (string)Session["MarginStocks.Branch"]; } set { Session["MarginStocks.Branch"] = value; } }
    string footerTxt = "";
    /// <summary>
    /// HTML of the most recent email body. fn_htmlReport_0 and the two fn_EmailhtmlReport methods
    /// write it, and Button1_Click reads it after each build. As an instance field, it starts empty
    /// on every request.
    /// </summary>
    string EmailHtmal = "";


    #region Employee
    /// <summary>
    /// Fills cmbsearch with a single EM/Employees entry; both branches of the session test add the
    /// same pair. Session userlastsegment must be set, since ToString on a missing value throws
    /// NullReferenceException. Page_Load calls this on every request, not just the first.
    /// </summary>
    private void FillCombo()
    {

        if (HttpContext.Current.Session["userlastsegment"].ToString() == "4")
        {
            string[,] Client = {
                                   {"EM","Employees"}
                               };
            oDBEngine.AddDataToDropDownList(Client, cmbsearch);
        }
        else
        {
            string[,] Client = {
                                   {"EM","Employees"}
                               };
            oDBEngine.AddDataToDropDownList(Client, cmbsearch);
        }
    }
    #endregion

    /// <summary>
    /// Runs the page access check through oDBEngine on the first request and on any request whose
    /// session has lost userid. Ordinary postbacks with a live session skip it. It runs in PreInit,
    /// before Page_Load.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack || Session["userid"] == null)
        {
            String pagename = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(pagename);
        }
    }


    /// <summary>
    /// The callback scripts and client attributes are registered again on every request because
    /// they are written into each response rather than carried across postbacks. Only the first
    /// load resets the session filters and fills the default date, segment and DP accounts.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing userid only queues the client-side SignOff script. The rest of Page_Load still
        // runs, and later steps such as date() read other session keys.
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        if (!IsPostBack)
        {
            // Session values outlive a single page visit, so a fresh load clears the previous
            // selections. SubClients gets an empty string rather than null, to match its getter's
            // default.
            Scrip = null; Clients = null; Segment = null; Group = null; Branch = null; SubClients = "";
            Page.ClientScript.RegisterStartupScript(GetType(), "JScript", "<script language='javascript'>Page_Load();</script>");
            // date() runs before fn_Segment. It seeds Segment with the user's current segment, and
            // fn_Segment replaces that only when the All segments radio is checked.
            date();
            fn_Segment();
            

        }
        // Defines the client function CallServer, which sends its argument to RaiseCallbackEvent
        // and passes the reply to ReceiveServerData.
        String cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        String callbackScript = "function CallServer(arg, context){ " + cbReference + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer", callbackScript, true);

        // Client-side handlers for the recipient radios and the mail-id lookup box. Attributes
        // added this way are not carried over from earlier requests, so they are added again each
        // time.
        rbOnlyClient.Attributes.Add("OnClick", "SelectUserClient('Client')");
        rbClientUser.Attributes.Add("OnClick", "SelectUserClient('User')");
        txtSelectID.Attributes.Add("onkeyup", "callAjax1(this,'GetMailId',event)");

        // A second entry point, CallServer1, reaches the same RaiseCallbackEvent but hands the
        // reply to ReceiveSvrData. Two client widgets can therefore share one server handler while
        // using different result functions.
        String cbReference1 = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveSvrData", "context");
        String callbackScript1 = "function CallServer1(arg, context){ " + cbReference1 + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer1", callbackScript1, true);
        FillCombo();
    }

    #region Filters
    /// <summary>
    /// Sets the three date pickers' edit format and defaults them to the date from
    /// oDBEngine.GetDate(). It then looks up the company exchange segment matching the user's
    /// current segment, shows its name in litSegmentMain and stores its id in Segment. Finally it
    /// binds the DP account list for that segment, so the list is ready on first display.
    /// </summary>
    private void date()
    {
        dtFor.EditFormatString = oconverter.GetDateFormat("Date");
        dtFrom.EditFormatString = oconverter.GetDateFormat("Date");
        dtTo.EditFormatString = oconverter.GetDateFormat("Date");
        // One entry of the GetDateTimeFormats array for the server date is parsed back with
        // Convert.ToDateTime, which follows the current culture, and assigned to all three
        // pickers.
        string[] currentDate = oDBEngine.GetDate().GetDateTimeFormats();
        dtFor.Value = Convert.ToDateTime(currentDate[2]);
        dtFrom.Value = Convert.ToDateTime(currentDate[2]);
        dtTo.Value = Convert.ToDateTime(currentDate[2]);
        DataTable dtSegment = new DataTable();
        // The derived table D pairs each company exchange row's exch_internalId with a name built
        // as the exchange short name, a '-' and the segment id. When the exchange lookup yields
        // null, isnull falls back to exch_membershiptype. Only names equal to the seg_name of the
        // session's userlastsegment pass the filter.
        dtSegment = oDBEngine.GetDataTable("(select exch_internalId,isnull((select exh_shortName from tbl_master_Exchange where exh_cntId=tbl_master_companyExchange.exch_exchId)+'-'+exch_segmentId,exch_membershiptype) as Comp from tbl_master_companyExchange where exch_compid='" + Session["LastCompany"].ToString() + "') as D", "*", "Comp in(select seg_name from tbl_master_segment where seg_id=" + Session["userlastsegment"].ToString() + ")");
        // With no match, the label is left as it is and Segment keeps its prior value, which on a
        // first load is the null set in Page_Load.
        if (dtSegment.Rows.Count > 0)
        {
            litSegmentMain.InnerText = "[" + dtSegment.Rows[0][1].ToString() + "]";
            // Column 0 is exch_internalId and column 1 the built name. Only row 0 is read, so any
            // further match is ignored.
            Segment = dtSegment.Rows[0][0].ToString();
        }
        BindDPAccounts();
    }

    /// <summary>
    /// Acts only when rdbSegmentAll is checked. It then replaces Segment with a comma list of all
    /// segment ids the company query returns and rebinds the DP accounts. Rows with ids 1, 3 and 7
    /// give '1,3,7'; no rows leave Segment null, which btn_show_Click reports as no record. With
    /// the radio unchecked, Segment is untouched.
    /// </summary>
    private void fn_Segment()
    {
        DataTable dtSegment = new DataTable();
        if (rdbSegmentAll.Checked)
        {
            // Cleared first so the loop's null test starts a new list instead of appending to an
            // older one.
            Segment = null;
            dtSegment = oDBEngine.GetDataTable("(select A.EXCH_INTERNALID AS SEGMENTID ,isnull((TME.EXH_ShortName + '-' + A.EXCH_SEGMENTID),exch_membershipType) AS EXCHANGENAME from (SELECT TMCE.* FROM TBL_MASTER_COMPANYEXCHANGE AS TMCE WHERE  TMCE.EXCH_COMPID='" + Session["LastCompany"].ToString() + "' ) AS A LEFT OUTER JOIN   TBL_MASTER_EXCHANGE AS TME ON TME.EXH_CNTID=A.EXCH_EXCHID)as TAB", "SEGMENTID,EXCHANGENAME", null);
            if (dtSegment.Rows.Count > 0)
            {
                for (int i = 0; i < dtSegment.Rows.Count; i++)
                {
                    if (Segment == null)
                        Segment = dtSegment.Rows[i][0].ToString();
                    else
                        Segment = Segment + "," + dtSegment.Rows[i][0].ToString();
                }
            }
            BindDPAccounts();
        }
    }

    /// <summary>
    /// Splits a comma list, trims each token, keeps only tokens that are non-empty and made
    /// entirely of letters and digits, and rejoins them with commas. For example, '12, 7 ,a-b,,9'
    /// becomes '12,7,9'. Null and empty input come back unchanged, and if no token passes, the
    /// result is an empty string. Quoted tokens such as 'CL01' fail because of the quote
    /// characters, so this suits bare id lists like Group, Branch and Segment.
    /// </summary>
    private static string SafeIdList(string ids)
    {
        if (string.IsNullOrEmpty(ids))
            return ids;
        List<string> validIds = new List<string>();
        foreach (string part in ids.Split(','))
        {
            string id = part.Trim();
            bool valid = id.Length > 0;
            foreach (char ch in id)
            {
                // char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII ones, so
                // such characters pass as well.
                if (!char.IsLetterOrDigit(ch))
                    valid = false;
            }
            if (valid)
                validIds.Add(id);
        }
        return string.Join(",", validIds.ToArray());
    }

    /// <summary>
    /// Rebuilds Clients from the database when rdbClientALL or radPOAClient is checked; any other
    /// client mode keeps the list the Clients callback stored. Within each mode, ddlGroup value '1'
    /// routes to group scoping, by the chosen group type's name or by the Group ids. Other values
    /// scope by branch, using either the session's branch hierarchy or the chosen Branch ids. Only
    /// contact ids starting with CL are returned, joined as 'id1','id2',..., and no match leaves
    /// Clients null.
    /// </summary>
    private void fn_Client()
    {
        DataTable dtClients = new DataTable();
        if (rdbClientALL.Checked)
        {
            // Cleared so the accumulation loops below start fresh. If no branch below runs a
            // query, Clients stays null and procedure sends 'NA'.
            Clients = null;
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                if (rdddlgrouptypeAll.Checked)
                {
                    // '0' is the 'Select GroupType' placeholder that BindGroup inserts. With no
                    // real type chosen, nothing is queried and Clients stays null.
                    if (ddlgrouptype.SelectedItem.Value.ToString() != "0")
                    {
                        // Single quotes in the group type text are doubled so the name stays one
                        // SQL string literal. The subquery selects contacts belonging to any group
                        // master of that type.
                        dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group where  grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_type='" + ddlgrouptype.SelectedItem.Text.ToString().Replace("'", "''") + "'))");
                        for (int i = 0; i < dtClients.Rows.Count; i++)
                        {
                            // Builds the quoted list item by item: ids CL01 and CL02 become 'CL01'
                            // and then 'CL01','CL02'.
                            if (Clients == null)
                                Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                            else
                                Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                        }
                    }
                }
                else
                {
                    // Group ids from the callback pass through SafeIdList before being placed in
                    // the in(...) list.
                    dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group where grp_groupmaster in(" + SafeIdList(Group) + "))");
                    for (int i = 0; i < dtClients.Rows.Count; i++)
                    {
                        if (Clients == null)
                            Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                        else
                            Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                    }
                }
            }
            else if (rdbranchAll.Checked)
            {
                // The session branch hierarchy is inserted exactly as stored, so it has to be a
                // comma list that SQL accepts inside in(...).
                dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%'  and cnt_branchid in(" + Session["userbranchHierarchy"].ToString() + ")");
                for (int i = 0; i < dtClients.Rows.Count; i++)
                {
                    if (Clients == null)
                        Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                    else
                        Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                }
            }
            else
            {
                // Selected Branch ids, filtered through SafeIdList, restrict contacts by
                // cnt_branchid.
                dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_branchid in(" + SafeIdList(Branch) + ")");
                for (int i = 0; i < dtClients.Rows.Count; i++)
                {
                    if (Clients == null)
                        Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                    else
                        Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                }
            }
        }
        else if (radPOAClient.Checked)
        {
            Clients = null;
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                if (rdddlgrouptypeAll.Checked)
                {
                    if (ddlgrouptype.SelectedItem.Value.ToString() != "0")
                    {
                        // Group-type scoping plus the POA condition; the quotes in the type name
                        // are doubled as in the All branch.
                        dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_internalid in(select grp_contactid from tbl_trans_group where  grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_type='" + ddlgrouptype.SelectedItem.Text.ToString().Replace("'", "''") + "'))");
                        for (int i = 0; i < dtClients.Rows.Count; i++)
                        {
                            if (Clients == null)
                                Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                            else
                                Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                        }
                    }
                }
                else
                {
                    dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_internalid in(select grp_contactid from tbl_trans_group where grp_groupmaster in(" + SafeIdList(Group) + "))");
                    for (int i = 0; i < dtClients.Rows.Count; i++)
                    {
                        if (Clients == null)
                            Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                        else
                            Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                    }
                }
            }
            else if (rdbranchAll.Checked)
            {
                dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%'  and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_branchid in(" + Session["userbranchHierarchy"].ToString() + ")");
                for (int i = 0; i < dtClients.Rows.Count; i++)
                {
                    if (Clients == null)
                        Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                    else
                        Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                }
            }
            else
            {
                dtClients = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_branchid in(" + SafeIdList(Branch) + ")");
                for (int i = 0; i < dtClients.Rows.Count; i++)
                {
                    if (Clients == null)
                        Clients = "'" + dtClients.Rows[i][0].ToString() + "'";
                    else
                        Clients = Clients + ",'" + dtClients.Rows[i][0].ToString() + "'";
                }
            }
        }
    }

    public void BindDPAccounts()
    {
        ddlDPAc.Items.Clear();
        // Segment passes through SafeIdList and gets ',0' appended, so accounts tied to segment 0
        // are listed beside the chosen segments; Segment '1,3' yields in(1,3,0).
        DataTable dtAccounts = oDBEngine.GetDataTable("Master_DPAccounts", "DPAccounts_ID as ID,DPAccounts_ShortName", " DPAccounts_CompanyID='" + Session["LastCompany"].ToString() + "' and DPAccounts_ExchangeSegmentID in(" + SafeIdList(Segment) + ",0) and DPAccounts_AccountType in('[HOLDBK]','[MRGIN]')");
        if (dtAccounts.Rows.Count > 0)
        {
            ddlDPAc.DataSource = dtAccounts;
            ddlDPAc.DataTextField = "DPAccounts_ShortName";
            ddlDPAc.DataValueField = "ID";
            ddlDPAc.DataBind();
            // Inserted after DataBind because binding replaces the item list; an entry inserted
            // earlier would be lost.
            ddlDPAc.Items.Insert(0, new ListItem("ALL", "0"));
            dtAccounts.Dispose();
        }
        else
        {
            ddlDPAc.Items.Insert(0, new ListItem("ALL", "0"));
        }
    }

    /// <summary>
    /// Lists the distinct gpm_Type values, using the type as both text and value. The list starts
    /// with the 'Select GroupType' placeholder, value '0', which fn_Client treats as no type
    /// chosen.
    /// </summary>
    public void BindGroup()
    {
        ddlgrouptype.Items.Clear();
        DataTable dtGroupType = oDBEngine.GetDataTable("tbl_master_groupmaster", "distinct gpm_Type", null);
        if (dtGroupType.Rows.Count > 0)
        {
            ddlgrouptype.DataSource = dtGroupType;
            ddlgrouptype.DataTextField = "gpm_Type";
            ddlgrouptype.DataValueField = "gpm_Type";
            ddlgrouptype.DataBind();
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
            dtGroupType.Dispose();
        }
        else
        {
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
        }
    }

    /// <summary>
    /// Hidden-button postback that refreshes the filter lists. It rebuilds the segment list when
    /// All is checked and the DP accounts for the current Segment. It also rebuilds the group types
    /// when group scoping is selected and no Group ids are stored yet.
    /// </summary>
    protected void btnhide_Click(object sender, EventArgs e)
    {
        fn_Segment();
        BindDPAccounts();
        if (ddlGroup.SelectedItem.Value.ToString() == "1" && Group == null)
        {
            BindGroup();
        }
    }
    #endregion

    #region Show
    /// <summary>
    /// Runs the report. fn_Segment refreshes Segment first, and a null Segment shows the no-record
    /// message and ends the handler. Otherwise procedure runs the query and renders the first
    /// entry. SendmailFilter is queued on both paths under different script keys.
    /// </summary>
    protected void btn_show_Click(object sender, EventArgs e)
    {
        fn_Segment();
        if (Segment == null)
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD", "NORECORD(1);", true);
            ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD121", "SendmailFilter();", true);
            return;
        }
        procedure();
        ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD15", "SendmailFilter();", true);
    }

    /// <summary>
    /// Runs the stored procedure with the current filter values and loads its result sets into the
    /// session DataSet ds, then binds the first client or account if the chosen report type has
    /// data. fn_Client runs first so Clients reflects the current radio selection. Tables are used
    /// by position. For report type '0', Tables[5] lists clients and Tables[0] to [4], [6] and [7]
    /// hold the sections. For other types, Tables[1] lists accounts and Tables[0] holds their rows.
    /// </summary>
    private void procedure()
    {
        fn_Client();
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = con;
            cmd.CommandText = "[Sp_MarginStocksInward/OutwardRegister1]";
            cmd.CommandType = CommandType.StoredProcedure;
            // The single report date from dtFor goes in @fromdate, while @todate is fixed to the
            // string '0'.
            cmd.Parameters.AddWithValue("@fromdate", dtFor.Value);
            cmd.Parameters.AddWithValue("@todate", "0");
            // In All-clients mode an empty Clients is sent as 'NA'. In the other modes the value
            // goes through as stored, whether fn_Client built it or the callback did.
            if (rdbClientALL.Checked)
            {
                if (Clients == null)
                    cmd.Parameters.AddWithValue("@clients", "NA");
                else
                    cmd.Parameters.AddWithValue("@clients", Clients);
            }
            else
            {
                cmd.Parameters.AddWithValue("@clients", Clients);
            }
            cmd.Parameters.AddWithValue("@segment", Segment);
            cmd.Parameters.AddWithValue("@Companyid", Session["LastCompany"].ToString());
            cmd.Parameters.AddWithValue("@Finyear", HttpContext.Current.Session["LastFinYear"]);
            // With all scrips selected the literal 'NA' is sent; otherwise the id list from the
            // Scrips callback goes through.
            if (rdScripAll.Checked)
                cmd.Parameters.AddWithValue("@productid", "NA");
            else
                cmd.Parameters.AddWithValue("@productid", Scrip);
            // DP account '0' is the ALL entry that BindDPAccounts inserts, and it is sent as 'NA'.
            if (ddlDPAc.SelectedItem.Value.ToString() == "0")
                cmd.Parameters.AddWithValue("@accountid", "NA");
            else
                cmd.Parameters.AddWithValue("@accountid", ddlDPAc.SelectedItem.Value.ToString());
            // Each section checkbox is passed as the string 'CHECK' or 'Uncheck' rather than a
            // bit. The same boxes later decide which sections the HTML, export and mail methods
            // read from ds.
            if (chkAc.Checked)
                cmd.Parameters.AddWithValue("@checkacc", "CHECK");
            else
                cmd.Parameters.AddWithValue("@checkacc", "Uncheck");
            if (chksale.Checked)
                cmd.Parameters.AddWithValue("@checksale", "CHECK");
            else
                cmd.Parameters.AddWithValue("@checksale", "Uncheck");
            if (chkpur.Checked)
                cmd.Parameters.AddWithValue("@checkpur", "CHECK");
            else
                cmd.Parameters.AddWithValue("@checkpur", "Uncheck");
            if (chkdp.Checked)
                cmd.Parameters.AddWithValue("@checkdp", "CHECK");
            else
                cmd.Parameters.AddWithValue("@checkdp", "Uncheck");
            if (chkledgerbaln.Checked)
                cmd.Parameters.AddWithValue("@chkledgerbaln", "CHECK");
            else
                cmd.Parameters.AddWithValue("@chkledgerbaln", "Uncheck");
            if (chkcashmargin.Checked)
                cmd.Parameters.AddWithValue("@chkcashmargin", "CHECK");
            else
                cmd.Parameters.AddWithValue("@chkcashmargin", "Uncheck");
            cmd.Parameters.AddWithValue("@reporttype", ddlreporttype.SelectedItem.Value);
            // With selected branches, the Branch id list is sent; otherwise the user's whole
            // branch hierarchy from the session is sent.
            if (rdbranchSelected.Checked)
                cmd.Parameters.AddWithValue("@branch", Branch);
            else
                cmd.Parameters.AddWithValue("@branch", HttpContext.Current.Session["userbranchHierarchy"]);
            // rdbCloseprice selects CLOSEPRICE valuation; any other state sends TRADEPRICE.
            if (rdbCloseprice.Checked)
                cmd.Parameters.AddWithValue("@pursalevaluemethod", "CLOSEPRICE");
            else
                cmd.Parameters.AddWithValue("@pursalevaluemethod", "TRADEPRICE");

            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            // A timeout of 0 lets the command run without a time limit.
            cmd.CommandTimeout = 0;
            // Reset empties the session DataSet of its tables and schema, so the fixed table
            // indexes used later point at this run's results. Without it, Fill would add the new
            // rows to the tables already held under the same names.
            ds.Reset();
            // Fill opens and closes the connection itself, and each result set becomes a table in
            // the order the procedure returns it.
            da.Fill(ds);
            da.Dispose();

            // Report type '0' checks Tables[5] for clients; any other type checks Tables[1] for
            // accounts. With data, the page resets to the first entry, lists the entries and
            // renders. Without data, the no-record script is queued instead.
            if (ddlreporttype.SelectedItem.Value.ToString() == "0")
            {
                if (ds.Tables[5].Rows.Count > 0)
                {
                    CurrentPage = 0;
                    ddldistinct();
                    bind_Details();
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD3", "NORECORD(1);", true);
                }
            }
            else if (ds.Tables[1].Rows.Count > 0)
            {
                CurrentPage = 0;
                ddldistinct();
                bind_Details();
            }
            else
            {
                ScriptManager.RegisterStartupScript(this, this.GetType(), "NORECORD3", "NORECORD(1);", true);
            }
        }
    }

    /// <summary>
    /// Fills distinctclient and cmbclient with the distinct client values from Tables[5] (report
    /// type '0') or the distinct account values from Tables[1]. It then sets LastPage to the count
    /// minus one, so three distinct clients give LastPage 2. cmbclient is rebound only when there
    /// are rows. Paging, export and email all index into its item order.
    /// </summary>
    private void ddldistinct()
    {
        if (ddlreporttype.SelectedItem.Value.ToString() == "0")
        {
            DataView viewClient = new DataView(ds.Tables[5]);
            distinctclient = viewClient.ToTable(true, "client");
            if (distinctclient.Rows.Count > 0)
            {
                cmbclient.DataSource = distinctclient;
                cmbclient.DataValueField = "client";
                cmbclient.DataTextField = "client";
                cmbclient.DataBind();
            }
        }
        else
        {
            DataView viewAccount = new DataView(ds.Tables[1]);
            distinctclient = viewAccount.ToTable(true, "account");
            if (distinctclient.Rows.Count > 0)
            {
                cmbclient.DataSource = distinctclient;
                cmbclient.DataValueField = "account";
                cmbclient.DataTextField = "account";
                cmbclient.DataBind();
            }
        }
        LastPage = distinctclient.Rows.Count - 1;
    }

    /// <summary>
    /// Shows the entry at CurrentPage. It selects that entry in cmbclient so the render methods can
    /// filter on cmbclient.SelectedItem, and writes the counter: CurrentPage 1 of 5 entries reads
    /// '2 of 5 Record.'. It then renders through selection, queues the date display script and
    /// updates the paging buttons.
    /// </summary>
    private void bind_Details()
    {
        cmbclient.SelectedIndex = CurrentPage;
        // LastPage of -1 means there are no entries, so the counter text is left unchanged.
        if (LastPage > -1)
        {
            listRecord.Text = (CurrentPage + 1).ToString() + " of " + distinctclient.Rows.Count.ToString() + " Record.";
        }
        selection();
        string dateDisplay = oconverter.ArrangeDate2(dtFor.Value.ToString());
        ScriptManager.RegisterStartupScript(this, this.GetType(), "Display", "Display('" + dateDisplay + "');", true);
        ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript44", "SendmailFilter();", true);
        ShowHidePreviousNext_of_Clients();
    }

    /// <summary>
    /// Hides all four paging buttons when there is at most one entry (LastPage 0 or -1) and shows
    /// them otherwise, then enables them by position. With LastPage 4: CurrentPage 4 disables Next
    /// and Last, CurrentPage 0 disables First and Previous, and 2 enables all four.
    /// </summary>
    private void ShowHidePreviousNext_of_Clients()
    {
        if (LastPage == 0 || LastPage == -1)
        {
            ASPxFirst.Style["Display"] = "none";
            ASPxPrevious.Style["Display"] = "none";
            ASPxNext.Style["Display"] = "none";
            ASPxLast.Style["Display"] = "none";
        }
        else
        {
            ASPxFirst.Style["Display"] = "Display";
            ASPxPrevious.Style["Display"] = "Display";
            ASPxNext.Style["Display"] = "Display";
            ASPxLast.Style["Display"] = "Display";
        }
        // Checked before the first-page case, so with two or more entries the last position is
        // handled here. The LastPage != 0 guards keep a single entry out of both special cases.
        if (CurrentPage == LastPage && LastPage != 0)
        {
            ASPxFirst.Enabled = true;
            ASPxPrevious.Enabled = true;
            ASPxNext.Enabled = false;
            ASPxLast.Enabled = false;
        }
        else if (CurrentPage == 0 && LastPage != 0)
        {
            ASPxFirst.Enabled = false;
            ASPxPrevious.Enabled = false;
            ASPxNext.Enabled = true;
            ASPxLast.Enabled = true;
        }
        else
        {
            ASPxFirst.Enabled = true;
            ASPxPrevious.Enabled = true;
            ASPxNext.Enabled = true;
            ASPxLast.Enabled = true;
        }
    }

    /// <summary>
    /// Jumps to entry 0 and re-renders from the cached ds, without running the procedure again.
    /// </summary>
    protected void ASPxFirst_Click(object sender, EventArgs e)
    {
        CurrentPage = 0;
        bind_Details();
    }

    /// <summary>
    /// Does nothing at the first entry, so this button never moves CurrentPage below 0.
    /// </summary>
    protected void ASPxPrevious_Click(object sender, EventArgs e)
    {
        if (CurrentPage > 0)
        {
            CurrentPage = CurrentPage - 1;
            bind_Details();
        }
    }

    /// <summary>
    /// Advances only while below LastPage; at the end the click is ignored.
    /// </summary>
    protected void ASPxNext_Click(object sender, EventArgs e)
    {
        if (CurrentPage < LastPage)
        {
            CurrentPage = CurrentPage + 1;
            bind_Details();
        }
    }

    /// <summary>
    /// Sets CurrentPage to LastPage and re-renders from the cached ds.
    /// </summary>
    protected void ASPxLast_Click(object sender, EventArgs e)
    {
        CurrentPage = LastPage;
        bind_Details();
    }

    /// <summary>
    /// Alternating row colour: even counts get #fff0f5 and odd counts white. Callers increment
    /// their row counter before calling, so the first data row (1) is white and the second (2)
    /// pink.
    /// </summary>
    protected string GetRowColor(int i)
    {
        if (i % 2 == 0)
            return "#fff0f5";
        return "#FFFFFF";
    }

    /// <summary>
    /// Chooses the HTML builder by report type: '0' for the client-wise sections and '3' for the
    /// account grouping by pr. Any other value builds nothing here.
    /// </summary>
    private void selection()
    {
        if (ddlreporttype.SelectedItem.Value == "0")
        {
            fn_htmlReport_0();
        }
        else if (ddlreporttype.SelectedItem.Value == "3")
        {
            fn_htmlReport_3();
        }
    }

    /// <summary>
    /// Renders the selected client's sections from ds as one HTML table. Tables[0]
    /// (margin/holdback) comes first. Then Tables[1] sales and Tables[2] purchases follow if
    /// chksale or chkpur is checked, Tables[3] DP holdings if chkdp is checked, and Tables[4]
    /// holdings unconditionally. The Tables[6] ledger and Tables[7] cash margin amounts come last
    /// when their boxes are checked. Sales share one subtotal with purchases, and Tables[3] shares
    /// one with Tables[4]; all subtotals and the two amounts feed GrandVal, printed as NET.
    /// </summary>
    private void fn_htmlReport_0()
    {
        string staticGrid = string.Empty;
        staticGrid = "<table width=\"100%\"  border=\"1\" cellpadding=2 cellspacing=2 class=\"gridcellleft\">";
        // Row counter shared by all sections, so the alternating colours continue from one block
        // to the next.
        int plog = 0;
        decimal totVal = new decimal(0);
        decimal GrandVal = new decimal(0);
        // client records that the name row has been printed. salepurclient and depositoryclient
        // record that the sale/purchase and DP headings have been printed, so the second table of
        // each pair does not repeat them.
        string client = null; string salepurclient = null; string depositoryclient = null;
        string stryHead = string.Empty;

        // Column header for the margin/holdback block. The Account Name column appears only with
        // chkAc, making the block eight columns wide instead of seven, and the colspans below
        // follow that.
        stryHead = "<tr style=\"background-color: #DBEEF3;\">";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\">Scrip</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
        if (chkAc.Checked)
        {
            stryHead += "<td align=\"center\" style=\"font-size:10pt;\" >Account Name</td>";
        }
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Quantity</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Rate</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";

        // The filter is set on the table's DefaultView, which anything else reading that view
        // shares; ToTable then copies just the matching rows into a separate table.
        DataView pending = new DataView();
        pending = ds.Tables[0].DefaultView;
        // Tables[0] to [4] are matched on their client column against the value of the selected
        // cmbclient item.
        pending.RowFilter = "client='" + cmbclient.SelectedItem.Value + "'";
        DataTable pendingonly = new DataTable();
        pendingonly = pending.ToTable();
        if (pendingonly.Rows.Count > 0) //----Pending
        {
            staticGrid = staticGrid + "<tr style=\"background-color:lavender ;text-align:left\">";
            if (chkAc.Checked)
            {
                // The name row spans eight columns when the account column is shown and seven
                // otherwise.
                staticGrid = staticGrid + "<td align=\"left\" colspan=8 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + pendingonly.Rows[0]["clientname"] + "</b>";
            }
            else
            {
                staticGrid = staticGrid + "<td align=\"left\" colspan=7 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + pendingonly.Rows[0]["clientname"] + "</b>";
                // When a specific DP account is chosen and there is no account column, the first
                // row's account name is appended to the client name.
                if (ddlDPAc.SelectedItem.Value.ToString() != "0")
                {
                    staticGrid = staticGrid + " <b>For A/C : <span style=\"color: Maroon\">[" + pendingonly.Rows[0]["accname"] + "</sapn>]</b>";
                }
                staticGrid = staticGrid + "</td></tr>";
            }
            staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>Margin/Holdback Stocks</b></td></tr>";
            // Marks the name as printed so the later sections skip their own name row.
            client = pendingonly.Rows[0]["client"].ToString();
            staticGrid = staticGrid + stryHead;
            for (int j = 0; j < pendingonly.Rows.Count; j++)
            {
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                // Empty fields produce a non-breaking-space cell, so each row in this block keeps
                // the same number of columns.
                if (pendingonly.Rows[j]["Scrip"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["Scrip"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["segmentname"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["segmentname"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["isinno"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["isinno"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (chkAc.Checked)
                {
                    if (pendingonly.Rows[j]["accname"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["accname"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                }
                // Quantity, rate or haircut, and value each go through a different oconverter
                // formatter. Once a field is non-empty, Convert.ToDecimal requires its text to
                // parse as a number.
                if (pendingonly.Rows[j]["qty"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(pendingonly.Rows[j]["qty"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["closeprice"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(pendingonly.Rows[j]["closeprice"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["haircut"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(pendingonly.Rows[j]["haircut"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["calvalue"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(pendingonly.Rows[j]["calvalue"].ToString())) + "</td>";
                    // Only rows with a non-empty calvalue add to the block total.
                    totVal = totVal + Convert.ToDecimal(pendingonly.Rows[j]["calvalue"].ToString());
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                staticGrid = staticGrid + "<tr>";
            }
            // Subtotal row for the margin/holdback block, spanning the same eight or seven columns
            // as its header.
            staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
            if (chkAc.Checked)
            {
                staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td align=right colspan=8 align=right>";
            }
            else
            {
                staticGrid = staticGrid + "<td colspan=7>&nbsp;</td></tr><tr style=\"background-color:White;\"><td align=right colspan=7 align=right>";
            }
            staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";
            staticGrid = staticGrid + "<table width=\"100%\" border=\"0\" cellpadding=0 cellspacing=0 class=\"gridcellleft\">";
            staticGrid = staticGrid + "<tr><td align=\"right\" style=\"nowrap=nowrap;\"><b>Total: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(totVal)) + "</td></tr>";
            staticGrid = staticGrid + "</table></div></td></tr>";
            // Folded into GrandVal and reset, so the sale and purchase rows start a fresh
            // subtotal.
            GrandVal = GrandVal + totVal;
            totVal = new decimal(0);
        }
        // Sales rows (Tables[1]) are read only when chksale is checked; their columns carry a sale
        // suffix.
        if (chksale.Checked)
        {
            DataView oSalePendingSelect = new DataView();
            oSalePendingSelect = ds.Tables[1].DefaultView;
            oSalePendingSelect.RowFilter = "client='" + cmbclient.SelectedItem.Value + "'";
            DataTable oSalePendingOnly = new DataTable();
            oSalePendingOnly = oSalePendingSelect.ToTable();
            if (oSalePendingOnly.Rows.Count > 0)// ----Sale.
            {
                // Printed here only if the margin block had no rows; it spans eight columns
                // regardless of chkAc.
                if (client == null) //----Client Name
                {
                    staticGrid = staticGrid + "<tr><td align=\"left\" colspan=8><b>" + oSalePendingOnly.Rows[0]["clientnamesale"] + "</b></td></tr>";
                    client = oSalePendingOnly.Rows[0]["client"].ToString();
                }
                // Heading and column header shared by sales and purchases. Purchases print them
                // only if no sale rows did.
                staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>Pending Purchase/Sales(-)</b></td></tr>";
                staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Settlement</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Qty</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Net Value</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
                // A non-null salepurclient tells the purchase block that the heading already
                // exists.
                salepurclient = oSalePendingOnly.Rows[0]["clientnamesale"].ToString();
                client = oSalePendingOnly.Rows[0]["clientnamesale"].ToString();
                for (int j = 0; j < oSalePendingOnly.Rows.Count; j++)
                {
                    plog++;
                    staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                    if (oSalePendingOnly.Rows[j]["Scripsale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["Scripsale"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["segmentnamesale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["segmentnamesale"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["isinnosale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["isinnosale"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["settno"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["settno"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["qtysale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oSalePendingOnly.Rows[j]["qtysale"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["netvaluesale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oSalePendingOnly.Rows[j]["netvaluesale"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["haircutsale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oSalePendingOnly.Rows[j]["haircutsale"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["calvaluesale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oSalePendingOnly.Rows[j]["calvaluesale"].ToString())) + "</td>";
                        // Sale values accumulate into totVal together with the purchase values
                        // below, giving one combined subtotal.
                        totVal = totVal + Convert.ToDecimal(oSalePendingOnly.Rows[j]["calvaluesale"].ToString());
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    staticGrid = staticGrid + "<tr>";
                }
            }
        }
        // Purchase rows (Tables[2]) when chkpur is checked; their columns carry a pur suffix.
        if (chkpur.Checked)
        {
            DataView oSelectPurchase = new DataView();
            oSelectPurchase = ds.Tables[2].DefaultView;
            oSelectPurchase.RowFilter = "client='" + cmbclient.SelectedItem.Value + "'";
            DataTable oPurchaseOnly = new DataTable();
            oPurchaseOnly = oSelectPurchase.ToTable();
            if (oPurchaseOnly.Rows.Count > 0)//-----Purchase
            {
                if (client == null)//----Client Name
                {
                    staticGrid = staticGrid + "<tr><td align=\"left\" colspan=8><b>" + oPurchaseOnly.Rows[0]["clientnamepur"] + "</b></td></tr>";
                    client = oPurchaseOnly.Rows[0]["clientnamepur"].ToString();
                }
                // The heading is printed here only when the sale block did not print it.
                if (salepurclient == null)
                {
                    staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>Pending Purchase/Sales(-)</b></td></tr>";
                    staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Settlement</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Qty</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Net Value</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
                }
                for (int j = 0; j < oPurchaseOnly.Rows.Count; j++)
                {
                    plog++;
                    staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                    if (oPurchaseOnly.Rows[j]["Scrippur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["Scrippur"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["segmentnamepur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["segmentnamepur"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["isinnopur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["isinnopur"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["settno"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["settno"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["qtypur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oPurchaseOnly.Rows[j]["qtypur"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["netvaluepur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oPurchaseOnly.Rows[j]["netvaluepur"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["haircutpur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oPurchaseOnly.Rows[j]["haircutpur"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["calvaluepur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oPurchaseOnly.Rows[j]["calvaluepur"].ToString())) + "</td>";
                        totVal = totVal + Convert.ToDecimal(oPurchaseOnly.Rows[j]["calvaluepur"].ToString());
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    staticGrid = staticGrid + "<tr>";
                }
            }
        }
        // The combined sale and purchase subtotal is shown only when nonzero. Sales of -500 and
        // purchases of 500 net to 0, so no Total row appears, though the zero still folds into
        // GrandVal.
        if (totVal != new decimal(0))
        {
            staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
            staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td align=right colspan=8 align=right>";
            staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";
            staticGrid = staticGrid + "<table width=\"100%\" border=\"0\" cellpadding=0 cellspacing=0 class=\"gridcellleft\">";
            staticGrid = staticGrid + "<tr><td align=\"right\" style=\"nowrap=nowrap;\"><b>Total: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(totVal)) + "</td></tr>";
            staticGrid = staticGrid + "</table></div></td></tr>";
        }
        GrandVal = GrandVal + totVal;
        totVal = new decimal(0);

        // DP holdings from Tables[3] when chkdp is checked; these rows use ISINValue as their
        // value.
        if (chkdp.Checked)
        {
            DataView oSelectDeposit = new DataView();
            oSelectDeposit = ds.Tables[3].DefaultView;
            oSelectDeposit.RowFilter = "client='" + cmbclient.SelectedItem.Value + "'";
            DataTable oDeposit = new DataTable();
            oDeposit = oSelectDeposit.ToTable();
            if (oDeposit.Rows.Count > 0)
            {
                if (client == null)//----Client Name
                {
                    staticGrid = staticGrid + "<tr><td align=\"left\" colspan=8><b>" + oDeposit.Rows[0]["clientname"] + "</b></td></tr>";
                    client = oDeposit.Rows[0]["clientname"].ToString();
                }
                staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>DP Holding</b></td></tr>";
                staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Ben Acc.</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Free</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Close Price</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
                // Marks the DP Holding heading as printed so the Tables[4] block reuses it.
                depositoryclient = oDeposit.Rows[0]["clientname"].ToString();
                for (int j = 0; j < oDeposit.Rows.Count; j++)
                {
                    plog++;
                    staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                    if (oDeposit.Rows[j]["Scrip"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["Scrip"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["segmentname"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["segmentname"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["ISINNo"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["ISINNo"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["benaccno"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["benaccno"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["Free"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oDeposit.Rows[j]["Free"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["closeprice"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oDeposit.Rows[j]["closeprice"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["haircut"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oDeposit.Rows[j]["haircut"].ToString())) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["ISINValue"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oDeposit.Rows[j]["ISINValue"].ToString())) + "</td>";
                        totVal = totVal + Convert.ToDecimal(oDeposit.Rows[j]["ISINValue"].ToString());
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    staticGrid = staticGrid + "<tr>";
                }
            }
        }

        // Tables[4] holdings are read whatever the checkboxes say, and they join the same subtotal
        // as Tables[3].
        DataView oSelectHolding = new DataView();
        oSelectHolding = ds.Tables[4].DefaultView;
        oSelectHolding.RowFilter = "client='" + cmbclient.SelectedItem.Value + "'";
        DataTable oHolding = new DataTable();
        oHolding = oSelectHolding.ToTable();
        if (oHolding.Rows.Count > 0)
        {
            if (client == null)//----Client Name
            {
                staticGrid = staticGrid + "<tr><td align=\"left\" colspan=8><b>" + oHolding.Rows[0]["clientname"] + "</b></td></tr>";
                client = oHolding.Rows[0]["clientname"].ToString();
            }
            // The DP heading appears here only when Tables[3] printed none.
            if (depositoryclient == null)
            {
                staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>DP Holding</b></td></tr>";
                staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Ben Acc.</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Free</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Close Price</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
            }
            for (int j = 0; j < oHolding.Rows.Count; j++)
            {
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                if (oHolding.Rows[j]["Scrip"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["Scrip"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["segmentname"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["segmentname"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["ISINNo"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["ISINNo"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["benaccno"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["benaccno"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["Free"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oHolding.Rows[j]["Free"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["closeprice"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oHolding.Rows[j]["closeprice"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["haircut"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oHolding.Rows[j]["haircut"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["ISINValue"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oHolding.Rows[j]["ISINValue"].ToString())) + "</td>";
                    totVal = totVal + Convert.ToDecimal(oHolding.Rows[j]["ISINValue"].ToString());
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                staticGrid = staticGrid + "<tr>";
            }
        }
        // Combined DP holding subtotal, shown only when nonzero, as for sales and purchases.
        if (totVal != new decimal(0))
        {
            staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
            staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td align=right colspan=8 align=right>";
            staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";
            staticGrid = staticGrid + "<table width=\"100%\" border=\"0\" cellpadding=0 cellspacing=0 class=\"gridcellleft\">";
            staticGrid = staticGrid + "<tr><td align=\"right\" style=\"nowrap=nowrap;\"><b>Total: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(totVal)) + "</td></tr>";
            staticGrid = staticGrid + "</table></div></td></tr>";
        }
        // totVal is not reset here; the ledger and cash margin amounts below go straight into
        // GrandVal.
        GrandVal = GrandVal + totVal;

        // Ledger balance from Tables[6], matched on its closingclinet column; only the first
        // matching row's amount is used.
        if (chkledgerbaln.Checked)
        {
            DataView oSelectLedger = new DataView();
            oSelectLedger = ds.Tables[6].DefaultView;
            oSelectLedger.RowFilter = "closingclinet='" + cmbclient.SelectedItem.Value + "'";
            DataTable oLedger = new DataTable();
            oLedger = oSelectLedger.ToTable();
            if (oLedger.Rows.Count > 0)
            {
                if (client == null)//----Client Name
                {
                    staticGrid = staticGrid + "<tr><td align=\"left\" colspan=8><b>" + oLedger.Rows[0]["clientname"] + "</b></td></tr>";
                    client = oLedger.Rows[0]["clientname"].ToString();
                }
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                // The label spans seven columns and the amount takes the eighth, matching the
                // eight-column layout.
                staticGrid = staticGrid + "<td colspan=7 align=\"Left\">Ledger Balance :</td>";
                if (oLedger.Rows[0]["amount"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oLedger.Rows[0]["amount"].ToString())) + "</td>";
                    // Added to GrandVal directly, with no subtotal row of its own.
                    GrandVal = GrandVal + Convert.ToDecimal(oLedger.Rows[0]["amount"].ToString());
                }
                else
                {
                    staticGrid = staticGrid + "<td>&nbsp;</td>";
                }
                staticGrid = staticGrid + "<tr>";
            }
        }
        // Cash margin amount from Tables[7], matched and added to GrandVal the same way as the
        // ledger balance.
        if (chkcashmargin.Checked)
        {
            DataView oSelectcashmargin = new DataView();
            oSelectcashmargin = ds.Tables[7].DefaultView;
            oSelectcashmargin.RowFilter = "closingclinet='" + cmbclient.SelectedItem.Value + "'";
            DataTable oselectcashmargin = new DataTable();
            oselectcashmargin = oSelectcashmargin.ToTable();
            if (oselectcashmargin.Rows.Count > 0)
            {
                if (client == null)//----Client Name
                {
                    staticGrid = staticGrid + "<tr><td align=\"left\" colspan=8><b>" + oselectcashmargin.Rows[0]["clientname"] + "</b></td></tr>";
                    client = oselectcashmargin.Rows[0]["clientname"].ToString();
                }
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                staticGrid = staticGrid + "<td colspan=7 align=\"Left\">Margin Dep.</td>";
                if (oselectcashmargin.Rows[0]["amount"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oselectcashmargin.Rows[0]["amount"].ToString())) + "</td>";
                    GrandVal = GrandVal + Convert.ToDecimal(oselectcashmargin.Rows[0]["amount"].ToString());
                }
                else
                {
                    staticGrid = staticGrid + "<td>&nbsp;</td>";
                }
                staticGrid = staticGrid + "<tr>";
            }
        }

        // NET is GrandVal. A margin total of 1000, a sale/purchase total of 200, a DP total of 300
        // and a ledger balance of -150 give NET 1350.
        staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
        staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td align=right colspan=8 align=right>";
        staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";
        staticGrid = staticGrid + "<table width=\"100%\" border=\"0\" cellpadding=0 cellspacing=0 class=\"gridcellleft\">";
        staticGrid = staticGrid + "<tr><td align=\"right\" style=\"nowrap=nowrap;\"><b>NET: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(GrandVal)) + "</td></tr>";
        staticGrid = staticGrid + "</table></div></td></tr>";
        staticGrid = staticGrid + "</table>";
        // The same markup goes to the page and to EmailHtmal, though Button1_Click rebuilds its
        // mail bodies through fn_EmailhtmlReport_0.
        display.InnerHtml = staticGrid;
        EmailHtmal = staticGrid;
    }

    /// <summary>
    /// Renders the selected account's rows from Tables[0] as a five-column table grouped by the pr
    /// column, in the order the table holds them. Each time pr changes, a subtotal row closes the
    /// previous group when its value is nonzero, and a scrip heading with its ISIN opens the next.
    /// val and val3 hold the current group's value and quantity; val2 and val4 hold the account's
    /// value and quantity totals, printed as NET.
    /// </summary>
    private void fn_htmlReport_3()
    {
        string staticGrid = string.Empty;
        staticGrid = "<table width=\"100%\"  border=\"1\" cellpadding=2 cellspacing=2 class=\"gridcellleft\">";
        int plog = 0;
        decimal val = new decimal(0);
        decimal val2 = new decimal(0);
        decimal val3 = new decimal(0);
        decimal val4 = new decimal(0);
        string client = null;
        string stryHead = string.Empty;

        stryHead = "<tr style=\"background-color: #DBEEF3;\">";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=60%;\" >Client Name</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Quantity</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Rate</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Haircut (%)</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Value</td></tr>";

        DataView dabind = new DataView();
        dabind = ds.Tables[0].DefaultView;
        // Tables[0] is matched on its account column against the selected cmbclient value.
        dabind.RowFilter = "account='" + cmbclient.SelectedItem.Value + "'";
        DataTable dabinded = new DataTable();
        dabinded = dabind.ToTable();
        if (dabinded.Rows.Count > 0)
        {
            staticGrid = staticGrid + "<tr style=\"background-color:lavender ;text-align:left\">";
            staticGrid = staticGrid + "<td align=\"left\" colspan=5 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + dabinded.Rows[0]["accname"] + "</b></td></tr>";
            staticGrid = staticGrid + stryHead;

            for (int j = 0; j < dabinded.Rows.Count; j++)
            {
                plog++;
                // Groups are found by detecting a change, not by sorting, so rows with the same pr
                // must be adjacent to share one group.
                if (client != dabinded.Rows[j]["pr"].ToString())
                {
                    // Example: rows A (qty 10, value 100) and A (5, 50), then B (2, 20). Reaching
                    // B prints Total 15 / 150, adds 150 to val2 and 15 to val4, and clears the
                    // group sums before B's heading.
                    if (val != new decimal(0))
                    {
                        staticGrid = staticGrid + "<tr><td align=\"left\" style=\"nowrap=nowrap;\"><b>Total: </b></td>";
                        staticGrid = staticGrid + "<td  align=\"right\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(val3)) + "</td>";
                        staticGrid = staticGrid + "<td>&nbsp;</td>";
                        staticGrid = staticGrid + "<td>&nbsp;</td>";
                        staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(val)) + "</td></tr>";
                        val2 = val2 + val;
                        val4 = val4 + val3;
                        val = new decimal(0);
                        val3 = new decimal(0);
                    }
                    // Scrip heading for the new group, with the ISIN in brackets when present; a
                    // blank scrip gives an empty spacer row.
                    if (dabinded.Rows[j]["Scrip"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<tr style=\"background-color:White ;text-align:center\">";
                        staticGrid = staticGrid + "<td align=\"left\" colspan=5 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + dabinded.Rows[j]["Scrip"].ToString() + "</b>";
                        if (dabinded.Rows[j]["isinno"].ToString() != "")
                        {
                            staticGrid = staticGrid + " [" + dabinded.Rows[j]["isinno"].ToString() + "]</td></tr>";
                        }
                        else
                        {
                            staticGrid = staticGrid + "&nbsp;</td></tr>";
                        }
                    }
                    else { staticGrid = staticGrid + "<tr><td colspan=5>&nbsp;</td></tr>"; }
                }
                // Remembered so the next row can tell whether it starts a new group.
                client = dabinded.Rows[j]["pr"].ToString();
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                if (dabinded.Rows[j]["clientname"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;width=60%;\">" + dabinded.Rows[j]["clientname"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["sumqty"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(dabinded.Rows[j]["sumqty"].ToString())) + "</td>";
                    val3 = val3 + Convert.ToDecimal(dabinded.Rows[j]["sumqty"].ToString());
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["closeprice"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(dabinded.Rows[j]["closeprice"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["haircut"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(dabinded.Rows[j]["haircut"].ToString())) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["calvalue"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(dabinded.Rows[j]["calvalue"].ToString())) + "</td>";
                    val = val + Convert.ToDecimal(dabinded.Rows[j]["calvalue"].ToString());
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                staticGrid = staticGrid + "<tr>";
            }
            // The last group has no following pr change to close it, so its subtotal is written
            // after the loop; in the example above this prints Total 2 / 20.
            staticGrid = staticGrid + "<tr><td align=\"left\" style=\"nowrap=nowrap;\"><b>Total: </b></td>";
            staticGrid = staticGrid + "<td  align=\"right\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(val3)) + "</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(val)) + "</td></tr>";
            val2 = val2 + val;
            val4 = val4 + val3;

            // NET sums the group subtotals: 15 + 2 = 17 for quantity and 150 + 20 = 170 for value
            // in the example.
            staticGrid = staticGrid + "<tr><td align=\"left\" style=\"nowrap=nowrap;\"><b>NET: </b></td>";
            staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(val4)) + "</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(val2)) + "</td></tr>";
        }
        // Written only to the page; the email body for this report type comes from
        // fn_EmailhtmlReport_3.
        display.InnerHtml = staticGrid;
    }
    #endregion

    #region Export
    /// <summary>
    /// Builds a DataTable version of report type '3' for all listed accounts, then exports it to
    /// Excel or PDF. For row i of Tables[1], it filters Tables[0] on cmbclient.Items[i]. cmbclient
    /// must therefore hold at least as many items as Tables[1] has rows, in matching order, as
    /// ddldistinct leaves it when each account appears once. Per account it writes a name row, a
    /// scrip row at each pr change, client rows, group Total rows and a NET row.
    /// </summary>
    private void export_rpt3()
    {
        string client = null;
        decimal val = new decimal(0);
        decimal val2 = new decimal(0);
        decimal val3 = new decimal(0);//-----Sum Total Quantity
        decimal val4 = new decimal(0);
        System.Data.DataTable alldataExport = new System.Data.DataTable();

        // All columns are strings, so the decimals assigned below are stored as their text.
        alldataExport.Columns.Add("Client Name", System.Type.GetType("System.String"));

        alldataExport.Columns.Add("Quantity", System.Type.GetType("System.String"));

        alldataExport.Columns.Add("Rate", System.Type.GetType("System.String"));

        alldataExport.Columns.Add("Haircut (%)", System.Type.GetType("System.String"));

        alldataExport.Columns.Add("Value", System.Type.GetType("System.String"));

        for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
        {
            System.Data.DataView dabind = new System.Data.DataView();
            dabind = ds.Tables[0].DefaultView;
            string vclient = cmbclient.Items[i].Value;
            dabind.RowFilter = "account ='" + vclient + "'";
            System.Data.DataTable dabinded = new System.Data.DataTable();
            dabinded = dabind.ToTable();
            // Totals are reset per account, so each NET row covers one account only.
            val = new decimal(0);
            val2 = new decimal(0);
            val3 = new decimal(0);
            val4 = new decimal(0);
            client = null;

            System.Data.DataRow row;
            row = alldataExport.NewRow();
            // Rows[0] requires the account to have at least one row in Tables[0]; an account with
            // none throws IndexOutOfRangeException here.
            row["Client Name"] = dabinded.Rows[0]["accname"];
            // Heading rows carry the literal 'Test' in Quantity, as the name rows in export_rpt0
            // do in Scrip.
            row["Quantity"] = "Test";
            alldataExport.Rows.Add(row);

            foreach (System.Data.DataRow dr in dabinded.Rows)
            {
                // A change in pr starts a new group, as in the HTML version, so rows with the same
                // pr must be adjacent.
                if (client != dr["pr"].ToString())
                {
                    if (val != new decimal(0))
                    {
                        row = alldataExport.NewRow();
                        row["Client Name"] = "Total";
                        row["Quantity"] = Convert.ToDecimal(val3);
                        row["Value"] = Convert.ToDecimal(val);
                        alldataExport.Rows.Add(row);
                        // Unlike the HTML version, val2 collects quantity and val4 value here. The
                        // NET row reads them the same way, so the output columns still match.
                        val2 = val2 + val3;
                        val4 = val4 + val;
                        val = new decimal(0);
                        val3 = new decimal(0);
                    }
                    row = alldataExport.NewRow();
                    // The scrip row puts the scrip and its ISIN, joined by a space, in the Client
                    // Name column.
                    row["Client Name"] = dr["Scrip"].ToString() + " " + dr["isinno"].ToString();
                    alldataExport.Rows.Add(row);
                }
                client = dr["pr"].ToString();            //----For checking the Same Client And Sale/Purchase
                row = alldataExport.NewRow();
                row["Client Name"] = dr["clientname"];
                row["Quantity"] = dr["sumqty"];
                row["Rate"] = dr["closeprice"];
                row["Haircut (%)"] = dr["haircut"];
                row["Value"] = dr["calvalue"];
                // Convert.ToDecimal on a DBNull field throws InvalidCastException, so calvalue and
                // sumqty need values in the rows exported here.
                val = val + Convert.ToDecimal(dr["calvalue"]);
                val3 = val3 + Convert.ToDecimal(dr["sumqty"]);
                alldataExport.Rows.Add(row);
            }
            // Closing Total for the account's last group, which no later pr change closes.
            row = alldataExport.NewRow();
            row["Client Name"] = "Total";
            row["Quantity"] = Convert.ToDecimal(val3);
            row["Value"] = Convert.ToDecimal(val);
            alldataExport.Rows.Add(row);
            val4 = val4 + val;
            val2 = val2 + val3;
            // An empty row separates the last Total from NET.
            row = alldataExport.NewRow();
            alldataExport.Rows.Add(row);
            row = alldataExport.NewRow();
            row["Client Name"] = "NET";
            row["Quantity"] = Convert.ToDecimal(val2);
            row["Value"] = Convert.ToDecimal(val4);
            alldataExport.Rows.Add(row);
        }
        // Company name for the header. Rows[0] is read without a check, so the query has to return
        // a row.
        DataTable dt = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + Session["LastCompany"].ToString() + "'");

        #region Excel Header and Footer
        // Header block: the company name, the report title with the date, and three empty rows.
        // The footer below has two empty rows and an end-of-report line.
        DataTable allDataHeader = new DataTable();
        allDataHeader.Columns.Add(new DataColumn("Header", typeof(string)));
        DataRow dr1;
        dr1 = allDataHeader.NewRow();
        dr1[0] = dt.Rows[0][0].ToString();
        allDataHeader.Rows.Add(dr1);
        DataRow dr2;
        dr2 = allDataHeader.NewRow();
        dr2[0] = "Collateral Report[DP Account+Scrip+Client]" + ' ' + oconverter.ArrangeDate2(dtFor.Value.ToString());
        allDataHeader.Rows.Add(dr2);
        DataRow dr3;
        dr3 = allDataHeader.NewRow();
        allDataHeader.Rows.Add(dr3);
        DataRow dr4;
        dr4 = allDataHeader.NewRow();
        allDataHeader.Rows.Add(dr4);
        DataRow dtr5;
        dtr5 = allDataHeader.NewRow();
        allDataHeader.Rows.Add(dtr5);

        DataTable allDataFooter = new DataTable();
        allDataFooter.Columns.Add(new DataColumn("Footer", typeof(string)));
        DataRow dr6;
        dr6 = allDataFooter.NewRow();
        allDataFooter.Rows.Add(dr6);
        DataRow dr7;
        dr7 = allDataFooter.NewRow();
        allDataFooter.Rows.Add(dr7);
        DataRow dr8;
        dr8 = allDataFooter.NewRow();
        dr8[0] = "* * *  End Of Report * * *   ";
        allDataFooter.Rows.Add(dr8);
        #endregion

        // 'E' exports to Excel and 'P' to PDF; other values build the tables without exporting
        // them.
        if (ddlExport.SelectedItem.Value == "E")
        {
            objExcel.ExportToExcelforExcel(alldataExport, "Collateral Report", "Total",
                  allDataHeader, allDataFooter);
        }
        else if (ddlExport.SelectedItem.Value == "P")
        {
            objExcel.ExportToPDF(alldataExport, "Collateral Report", "Total",
                  allDataHeader, allDataFooter);
        }
    }



    /// <summary>
    /// Builds a DataTable version of report type '0' for all listed clients and exports it. Row i
    /// of Tables[5] picks cmbclient.Items[i], so the combo must line up with Tables[5] as
    /// ddldistinct leaves it. For each client it repeats the HTML sections as typed rows:
    /// Margin/Holdback Stocks, Pending Sales(-), Pending Purchase, DP Holding, Ledger Balance and
    /// Margin Dep. Total rows and a NET row close each client. Columns are reused across sections,
    /// so settlement and beneficiary account land in Account Name and net value in Rate.
    /// </summary>
    private void export_rpt0()
    {
        decimal value1 = new decimal(0);
        decimal sale1 = new decimal(0);
        string client = null; string salepurclient = null; string depositoryclient = null;

        System.Data.DataTable alldataExport = new System.Data.DataTable();

        alldataExport.Columns.Add("Type", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Scrip", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Segment", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("ISIN", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Account Name", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Quantity", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Rate", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Haircut (%)", System.Type.GetType("System.String"));
        alldataExport.Columns.Add("Value", System.Type.GetType("System.String"));


        for (int i = 0; i < ds.Tables[5].Rows.Count; i++)
        {
            // Per-client running values: value1 is the current block's subtotal and sale1 the
            // client's NET. The markers are cleared so each client gets its own name row.
            value1 = new decimal(0);
            sale1 = new decimal(0);
            client = null; salepurclient = null; depositoryclient = null;

            System.Data.DataView pending = new DataView();
            pending = ds.Tables[0].DefaultView;
            string vclient = cmbclient.Items[i].Value;
            pending.RowFilter = "client ='" + vclient + "'";
            System.Data.DataTable pendingonly = new System.Data.DataTable();
            pendingonly = pending.ToTable();
            System.Data.DataRow row;
            if (pendingonly.Rows.Count > 0) //----Pending
            {
                for (int k = 0; k < pendingonly.Rows.Count; k++)
                {
                    // client starts null, so the name row is written at k = 0. After that it
                    // equals the first row's client, and the test fails for the remaining rows.
                    if (client != pendingonly.Rows[0]["client"].ToString())//----Client Name
                    {
                        row = alldataExport.NewRow();
                        // With chkAc checked, the name stands alone. Otherwise the first row's
                        // account name, when present, is appended after ' For A/C :'.
                        if (chkAc.Checked)
                        {
                            row["Type"] = pendingonly.Rows[0]["clientname"].ToString();
                            row["Scrip"] = "Test";
                        }
                        else
                        {
                            if (pendingonly.Rows[0]["accname"].ToString() != "")
                            {
                                row["Type"] = pendingonly.Rows[0]["clientname"].ToString() + " For A/C :" + pendingonly.Rows[0]["accname"].ToString();
                            }
                            else
                            {
                                row["Type"] = pendingonly.Rows[0]["clientname"].ToString();
                            }
                            row["Scrip"] = "Test";
                        }
                        alldataExport.Rows.Add(row);
                        client = pendingonly.Rows[0]["client"].ToString();
                    }

                    row = alldataExport.NewRow();
                    // Each data row is labelled with its section in Type, since the export has no
                    // separate section headings.
                    row["Type"] = "Margin/Holdback Stocks";
                    if (pendingonly.Rows[k]["Scrip"].ToString() != "")
                    {
                        row["Scrip"] = pendingonly.Rows[k]["Scrip"].ToString();
                    }
                    if (pendingonly.Rows[k]["segmentname"].ToString() != "")
                    {
                        row["Segment"] = pendingonly.Rows[k]["segmentname"].ToString();
                    }
                    if (pendingonly.Rows[k]["isinno"].ToString() != "")
                    {
                        row["ISIN"] = pendingonly.Rows[k]["isinno"].ToString();
                    }
                    if (pendingonly.Rows[k]["accname"].ToString() != "")
                    {
                        row["Account Name"] = pendingonly.Rows[k]["accname"].ToString();
                    }
                    if (pendingonly.Rows[k]["qty"].ToString() != "")
                    {
                        // Export values go through formatmoneyinUs rather than the formatters the
                        // HTML uses.
                        row["Quantity"] = oconverter.formatmoneyinUs(Convert.ToDecimal(pendingonly.Rows[k]["qty"].ToString()));
                    }
                    if (pendingonly.Rows[k]["closeprice"].ToString() != "")
                    {
                        row["Rate"] = oconverter.formatmoneyinUs(Convert.ToDecimal(pendingonly.Rows[k]["closeprice"].ToString()));
                    }
                    if (pendingonly.Rows[k]["haircut"].ToString() != "")
                    {
                        row["Haircut (%)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(pendingonly.Rows[k]["haircut"].ToString()));
                    }
                    if (pendingonly.Rows[k]["calvalue"].ToString() != "")
                    {
                        row["Value"] = oconverter.formatmoneyinUs(Convert.ToDecimal(pendingonly.Rows[k]["calvalue"].ToString()));
                        value1 = value1 + Convert.ToDecimal(pendingonly.Rows[k]["calvalue"].ToString());
                    }
                    alldataExport.Rows.Add(row);
                }
                // The margin/holdback Total is written whenever the block has rows, even if it
                // sums to zero, and it starts sale1.
                row = alldataExport.NewRow();
                row["Type"] = "Total";
                row["Value"] = oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(value1));
                alldataExport.Rows.Add(row);
                sale1 = sale1 + value1;
                value1 = new decimal(0);
            }
            if (chksale.Checked)
            {
                System.Data.DataView sale = new DataView();
                sale = ds.Tables[1].DefaultView;
                sale.RowFilter = "client ='" + vclient + "'";
                System.Data.DataTable saleonly = new DataTable();
                saleonly = sale.ToTable();
                if (saleonly.Rows.Count > 0)
                {
                    // client is still null when the client had no margin rows, so the name row is
                    // written here. The markers hold client ids, which is why they can be compared
                    // with the section's client column.
                    if (client != saleonly.Rows[0]["client"].ToString()) // ---------Check for Client Name
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = saleonly.Rows[0]["clientnamesale"].ToString();
                        row["Scrip"] = "Test";
                        alldataExport.Rows.Add(row);
                    }
                    // Recorded so the purchase block knows a name row already exists.
                    salepurclient = saleonly.Rows[0]["client"].ToString();//     ----------------For Checking for Client.
                    for (int j = 0; j < saleonly.Rows.Count; j++)
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = "Pending Sales(-)";
                        if (saleonly.Rows[j]["Scripsale"].ToString() != "")
                        {
                            row["Scrip"] = saleonly.Rows[j]["Scripsale"].ToString();
                        }
                        if (saleonly.Rows[j]["segmentnamesale"].ToString() != "")
                        {
                            row["Segment"] = saleonly.Rows[j]["segmentnamesale"].ToString();
                        }
                        if (saleonly.Rows[j]["isinnosale"].ToString() != "")
                        {
                            row["ISIN"] = saleonly.Rows[j]["isinnosale"].ToString();
                        }
                        // The settlement number goes into the Account Name column and the net
                        // value into Rate, reusing the columns of the first block.
                        if (saleonly.Rows[j]["settno"].ToString() != "")
                        {
                            row["Account Name"] = saleonly.Rows[j]["settno"].ToString();
                        }
                        if (saleonly.Rows[j]["qtysale"].ToString() != "")
                        {
                            row["Quantity"] = oconverter.formatmoneyinUs(Convert.ToDecimal(saleonly.Rows[j]["qtysale"]));
                        }
                        if (saleonly.Rows[j]["netvaluesale"].ToString() != "")
                        {
                            row["Rate"] = oconverter.formatmoneyinUs(Convert.ToDecimal(saleonly.Rows[j]["netvaluesale"].ToString()));
                        }
                        if (saleonly.Rows[j]["haircutsale"].ToString() != "")
                        {
                            row["Haircut (%)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(saleonly.Rows[j]["haircutsale"].ToString()));
                        }
                        if (saleonly.Rows[j]["calvaluesale"].ToString() != "")
                        {
                            row["Value"] = oconverter.formatmoneyinUs(Convert.ToDecimal(saleonly.Rows[j]["calvaluesale"].ToString()));
                            value1 = value1 + Convert.ToDecimal(saleonly.Rows[j]["calvaluesale"].ToString());
                        }
                        alldataExport.Rows.Add(row);
                    }
                }
            }
            if (chkpur.Checked)
            {
                System.Data.DataView purchase = new DataView();
                purchase = ds.Tables[2].DefaultView;
                purchase.RowFilter = "Client ='" + vclient + "'";
                System.Data.DataTable purchaseonly = new DataTable();
                purchaseonly = purchase.ToTable();
                if (purchaseonly.Rows.Count > 0)
                {
                    // The name row is added only when neither the margin block nor the sale block
                    // wrote one.
                    if (client != purchaseonly.Rows[0]["client"].ToString() && salepurclient != purchaseonly.Rows[0]["client"].ToString())// ---------Check for Client Name
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = purchaseonly.Rows[0]["clientnamepur"].ToString();
                        row["Scrip"] = "Test";
                        alldataExport.Rows.Add(row);
                    }
                    salepurclient = purchaseonly.Rows[0]["client"].ToString();//     ----------------For Checking for Client.
                    for (int j = 0; j < purchaseonly.Rows.Count; j++)
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = "Pending Purchase";
                        if (purchaseonly.Rows[j]["Scrippur"].ToString() != "")
                        {
                            row["Scrip"] = purchaseonly.Rows[j]["Scrippur"].ToString();
                        }
                        if (purchaseonly.Rows[j]["segmentnamepur"].ToString() != "")
                        {
                            row["Segment"] = purchaseonly.Rows[j]["segmentnamepur"].ToString();
                        }
                        if (purchaseonly.Rows[j]["isinnopur"].ToString() != "")
                        {
                            row["ISIN"] = purchaseonly.Rows[j]["isinnopur"].ToString();
                        }
                        if (purchaseonly.Rows[j]["settno"].ToString() != "")
                        {
                            row["Account Name"] = purchaseonly.Rows[j]["settno"].ToString();
                        }
                        if (purchaseonly.Rows[j]["qtypur"].ToString() != "")
                        {
                            row["Quantity"] = oconverter.formatmoneyinUs(Convert.ToDecimal(purchaseonly.Rows[j]["qtypur"]));
                        }
                        if (purchaseonly.Rows[j]["netvaluepur"].ToString() != "")
                        {
                            row["Rate"] = oconverter.formatmoneyinUs(Convert.ToDecimal(purchaseonly.Rows[j]["netvaluepur"].ToString()));
                        }
                        if (purchaseonly.Rows[j]["haircutpur"].ToString() != "")
                        {
                            row["Haircut (%)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(purchaseonly.Rows[j]["haircutpur"].ToString()));
                        }
                        if (purchaseonly.Rows[j]["calvaluepur"].ToString() != "")
                        {
                            row["Value"] = oconverter.formatmoneyinUs(Convert.ToDecimal(purchaseonly.Rows[j]["calvaluepur"].ToString()));
                            value1 = value1 + Convert.ToDecimal(purchaseonly.Rows[j]["calvaluepur"].ToString());


                        }
                        alldataExport.Rows.Add(row);

                    }
                }
            }
            // Combined sale and purchase Total, written only when nonzero; the value joins sale1
            // either way.
            if (value1 != new decimal(0))
            {
                row = alldataExport.NewRow();
                row["Type"] = "Total";
                row["Value"] = oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(value1));
                alldataExport.Rows.Add(row);
            }
            sale1 = sale1 + value1;
            value1 = new decimal(0);

            if (chkdp.Checked)
            {
                System.Data.DataView deposit = new DataView();
                deposit = ds.Tables[3].DefaultView;
                deposit.RowFilter = "client ='" + vclient + "'";
                System.Data.DataTable depositonly = new DataTable();
                depositonly = deposit.ToTable();
                if (depositonly.Rows.Count > 0)
                {
                    // DP name row, unless one of the earlier blocks already wrote one.
                    if (client != depositonly.Rows[0]["client"].ToString() && salepurclient != depositonly.Rows[0]["client"].ToString())// ---------Check for Client Name
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = depositonly.Rows[0]["clientname"].ToString();
                        row["Scrip"] = "Test";
                        alldataExport.Rows.Add(row);
                    }
                    // Marks the DP block for the later name checks. The Type label carries the
                    // section name, so no heading row is needed.
                    depositoryclient = depositonly.Rows[0]["client"].ToString();//     ----------------For Checking for Client.
                    for (int j = 0; j < depositonly.Rows.Count; j++)
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = "DP Holding";
                        if (depositonly.Rows[j]["Scrip"].ToString() != "")
                        {
                            row["Scrip"] = depositonly.Rows[j]["Scrip"].ToString();
                        }
                        if (depositonly.Rows[j]["segmentname"].ToString() != "")
                        {
                            row["Segment"] = depositonly.Rows[j]["segmentname"].ToString();
                        }
                        if (depositonly.Rows[j]["ISINNo"].ToString() != "")
                        {
                            row["ISIN"] = depositonly.Rows[j]["ISINNo"].ToString();
                        }
                        if (depositonly.Rows[j]["benaccno"].ToString() != "")
                        {
                            row["Account Name"] = depositonly.Rows[j]["benaccno"].ToString();
                        }
                        if (depositonly.Rows[j]["Free"].ToString() != "")
                        {
                            row["Quantity"] = oconverter.formatmoneyinUs(Convert.ToDecimal(depositonly.Rows[j]["Free"]));

                        }
                        if (depositonly.Rows[j]["closeprice"].ToString() != "")
                        {
                            row["Rate"] = oconverter.formatmoneyinUs(Convert.ToDecimal(depositonly.Rows[j]["closeprice"]));
                        }
                        if (depositonly.Rows[j]["haircut"].ToString() != "")
                        {
                            row["Haircut (%)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(depositonly.Rows[j]["haircut"]));
                        }
                        if (depositonly.Rows[j]["ISINValue"].ToString() != "")
                        {
                            row["Value"] = oconverter.formatmoneyinUs(Convert.ToDecimal(depositonly.Rows[j]["ISINValue"].ToString()));
                            value1 = value1 + Convert.ToDecimal(depositonly.Rows[j]["ISINValue"].ToString());
                        }
                        alldataExport.Rows.Add(row);

                    }
                }
            }
            // Tables[4] holdings are exported without a checkbox test, as on screen.
            DataView holding = new DataView();
            holding = ds.Tables[4].DefaultView;
            holding.RowFilter = "client ='" + vclient + "'";
            System.Data.DataTable holdingonly = new DataTable();
            holdingonly = holding.ToTable();
            if (holdingonly.Rows.Count > 0)
            {
                // Written only if none of the margin, sale/purchase or DP markers matches this
                // client.
                if (client != holdingonly.Rows[0]["client"].ToString() && salepurclient != holdingonly.Rows[0]["client"].ToString() && depositoryclient != holdingonly.Rows[0]["client"].ToString())// ---------Check for Client Name
                {
                    row = alldataExport.NewRow();
                    row["Type"] = holdingonly.Rows[0]["clientname"].ToString();
                    row["Scrip"] = "Test";
                    alldataExport.Rows.Add(row);
                }
                depositoryclient = holdingonly.Rows[0]["client"].ToString();//     ----------------For Checking for Client.
                for (int j = 0; j < holdingonly.Rows.Count; j++)
                {
                    row = alldataExport.NewRow();
                    row["Type"] = "DP Holding";
                    if (holdingonly.Rows[j]["Scrip"].ToString() != "")
                    {
                        row["Scrip"] = holdingonly.Rows[j]["Scrip"].ToString();
                    }
                    if (holdingonly.Rows[j]["segmentname"].ToString() != "")
                    {
                        row["Segment"] = holdingonly.Rows[j]["segmentname"].ToString();
                    }
                    if (holdingonly.Rows[j]["ISINNo"].ToString() != "")
                    {
                        row["ISIN"] = holdingonly.Rows[j]["ISINNo"].ToString();
                    }
                    if (holdingonly.Rows[j]["benaccno"].ToString() != "")
                    {
                        row["Account Name"] = holdingonly.Rows[j]["benaccno"].ToString();
                    }
                    if (holdingonly.Rows[j]["Free"].ToString() != "")
                    {
                        row["Quantity"] = oconverter.formatmoneyinUs(Convert.ToDecimal(holdingonly.Rows[j]["Free"]));
                    }
                    if (holdingonly.Rows[j]["closeprice"].ToString() != "")
                    {
                        row["Rate"] = oconverter.formatmoneyinUs(Convert.ToDecimal(holdingonly.Rows[j]["closeprice"]));
                    }
                    if (holdingonly.Rows[j]["haircut"].ToString() != "")
                    {
                        row["Haircut (%)"] = oconverter.formatmoneyinUs(Convert.ToDecimal(holdingonly.Rows[j]["haircut"]));
                    }
                    if (holdingonly.Rows[j]["ISINValue"].ToString() != "")
                    {
                        row["Value"] = oconverter.formatmoneyinUs(Convert.ToDecimal(holdingonly.Rows[j]["ISINValue"]));
                        value1 = value1 + Convert.ToDecimal(holdingonly.Rows[j]["ISINValue"].ToString());
                    }
                    alldataExport.Rows.Add(row);
                }
            }
            // The DP Total covers Tables[3] and Tables[4] together and is written only when
            // nonzero.
            if (value1 != new decimal(0))
            {
                row = alldataExport.NewRow();
                row["Type"] = "Total";
                row["Value"] = oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(value1));
                alldataExport.Rows.Add(row);
            }
            // value1 is not reset after this; from here on only the ledger and margin amounts are
            // added to sale1.
            sale1 = sale1 + value1;
            if (chkledgerbaln.Checked)
            {
                System.Data.DataView ledger = new DataView();
                ledger = ds.Tables[6].DefaultView;
                // The ledger and cash margin tables are matched on closingclinet instead of
                // client.
                ledger.RowFilter = "closingclinet ='" + vclient + "'";
                System.Data.DataTable ledgeronly = new DataTable();
                ledgeronly = ledger.ToTable();
                if (ledgeronly.Rows.Count > 0)
                {
                    // Name row only if no earlier block wrote one for this client id.
                    if (client != ledgeronly.Rows[0]["closingclinet"].ToString() && salepurclient != ledgeronly.Rows[0]["closingclinet"].ToString() && depositoryclient != ledgeronly.Rows[0]["closingclinet"].ToString())
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = ledgeronly.Rows[0]["clientname"].ToString();
                        row["Scrip"] = "Test";
                        alldataExport.Rows.Add(row);
                    }
                    depositoryclient = ledgeronly.Rows[0]["closingclinet"].ToString();
                    row = alldataExport.NewRow();
                    row["Type"] = "Ledger Balance ";
                    if (ledgeronly.Rows[0]["amount"].ToString() != "")
                    {
                        row["Value"] = oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(ledgeronly.Rows[0]["amount"].ToString()));
                        // The ledger amount goes straight into the client's NET.
                        sale1 = sale1 + Convert.ToDecimal(ledgeronly.Rows[0]["amount"].ToString());
                    }
                    alldataExport.Rows.Add(row);
                }
            }
            if (chkcashmargin.Checked)
            {
                System.Data.DataView cashmargin = new DataView();
                cashmargin = ds.Tables[7].DefaultView;
                cashmargin.RowFilter = "closingclinet ='" + vclient + "'";
                System.Data.DataTable cashonly = new DataTable();
                cashonly = cashmargin.ToTable();

                if (cashonly.Rows.Count > 0)
                {
                    if (client != cashonly.Rows[0]["closingclinet"].ToString() && salepurclient != cashonly.Rows[0]["closingclinet"].ToString() && depositoryclient != cashonly.Rows[0]["closingclinet"].ToString())
                    {
                        row = alldataExport.NewRow();
                        row["Type"] = cashonly.Rows[0]["clientname"].ToString();
                        row["Scrip"] = "Test";
                        alldataExport.Rows.Add(row);
                    }
                    depositoryclient = cashonly.Rows[0]["closingclinet"].ToString();
                    row = alldataExport.NewRow();
                    row["Type"] = "Margin Dep.";
                    if (cashonly.Rows[0]["amount"].ToString() != "")
                    {
                        row["Value"] = oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(cashonly.Rows[0]["amount"].ToString()));
                        sale1 = sale1 + Convert.ToDecimal(cashonly.Rows[0]["amount"].ToString());
                    }
                    alldataExport.Rows.Add(row);
                }
            }

            // Blank separator row, then the NET row with sale1; for example, margin 1000 +
            // sale/purchase 200 + DP 300 + ledger -150 = 1350.
            row = alldataExport.NewRow();
            alldataExport.Rows.Add(row);
            row = alldataExport.NewRow();
            row["Type"] = "NET";
            row["Value"] = oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(sale1));
            alldataExport.Rows.Add(row);

        }
        // Company name for the header, read from Rows[0] as in export_rpt3.
        DataTable dt = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId='" + Session["LastCompany"].ToString() + "'");

        #region Excel Header and Footer
        DataTable allDataHeader = new DataTable();
        allDataHeader.Columns.Add(new DataColumn("Header", typeof(string)));
        DataRow dr1;
        dr1 = allDataHeader.NewRow();
        dr1[0] = dt.Rows[0][0].ToString();
        allDataHeader.Rows.Add(dr1);
        DataRow dr2;
        dr2 = allDataHeader.NewRow();
        // Only the title differs from export_rpt3; the rest of the header and footer layout is the
        // same.
        dr2[0] = "Collateral Report[Client Wise]" + ' ' + oconverter.ArrangeDate2(dtFor.Value.ToString());
        allDataHeader.Rows.Add(dr2);
        DataRow dr3;
        dr3 = allDataHeader.NewRow();
        allDataHeader.Rows.Add(dr3);
        DataRow dr4;
        dr4 = allDataHeader.NewRow();
        allDataHeader.Rows.Add(dr4);
        DataRow dtr5;
        dtr5 = allDataHeader.NewRow();
        allDataHeader.Rows.Add(dtr5);

        DataTable allDataFooter = new DataTable();
        allDataFooter.Columns.Add(new DataColumn("Footer", typeof(string)));
        DataRow dr6;
        dr6 = allDataFooter.NewRow();
        allDataFooter.Rows.Add(dr6);
        DataRow dr7;
        dr7 = allDataFooter.NewRow();
        allDataFooter.Rows.Add(dr7);
        DataRow dr8;
        dr8 = allDataFooter.NewRow();
        dr8[0] = "* * *  End Of Report * * *   ";
        allDataFooter.Rows.Add(dr8);
        #endregion

        // Export format by ddlExport value: 'E' for Excel and 'P' for PDF.
        if (ddlExport.SelectedItem.Value == "E")
        {
            objExcel.ExportToExcelforExcel(alldataExport, "Collateral Report", "Total",
                  allDataHeader, allDataFooter);
        }
        else if (ddlExport.SelectedItem.Value == "P")
        {
            objExcel.ExportToPDF(alldataExport, "Collateral Report", "Total",
                  allDataHeader, allDataFooter);
        }
    }
    #endregion

    /// <summary>
    /// Choosing an export format triggers the export for the report type on screen. It uses the ds
    /// and cmbclient entries from the last Show: type '3' goes to export_rpt3 and '0' to
    /// export_rpt0.
    /// </summary>
    protected void ddlExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (ddlreporttype.SelectedItem.Value.ToString() == "3")
        {
            export_rpt3();
        }
        else if (ddlreporttype.SelectedItem.Value.ToString() == "0")
        {
            export_rpt0();
        }
    }


    #region Email
    /// <summary>
    /// Mails the report for all entries in cmbclient. Each pass selects entry j so the email
    /// builder filters on it. With rbOnlyClient checked, that entry's HTML is sent to the entry's
    /// own id; otherwise it is appended to str. After the loop, when SubClients holds employee ids
    /// and rbClientUser is checked, the combined str is wrapped in a 900px table and sent to each
    /// of those ids.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string str = "";
        // The item count is read into i once, before the loop starts.
        for (int i = cmbclient.Items.Count, j = 0; j < i; j++)
        {
            // Setting SelectedIndex is how the builders learn which entry to render, because they
            // read cmbclient.SelectedItem.
            cmbclient.SelectedIndex = j;
            if (ddlreporttype.SelectedItem.Value == "0")
            {
                fn_EmailhtmlReport_0();
            }
            else if (ddlreporttype.SelectedItem.Value == "3")
            {
                // Report type '3' forces rbClientUser, so its bodies are collected in str for the
                // SubClients recipients rather than sent per account.
                rbClientUser.Checked = true;
                rbOnlyClient.Checked = false;
                fn_EmailhtmlReport_3();
            }

            // EmailHtmal holds the body the builder just wrote. For a report type other than '0'
            // or '3', nothing is built and it keeps its previous content.
            string str1 = EmailHtmal;
            // The entry's own value, a client id or an account, is passed to SendReportSt as the
            // recipient key.
            string str2 = cmbclient.Items[j].Value;
            string date = oconverter.ArrangeDate2(dtFor.Value.ToString());
            string Subject1 = "Margin Stock For  " + date;
            if (rbOnlyClient.Checked == true)
            {
                if (oDBEngine.SendReportSt(str1, str2, date, Subject1) == true)
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript20", "SendmailFilter();", true);
                    // Restores the on-screen entry after the send, so the page keeps showing the
                    // record the user was viewing.
                    cmbclient.SelectedIndex = CurrentPage;
                    string dateDisplay = oconverter.ArrangeDate2(dtFor.Value.ToString());
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "DISPLAY12", "Display('" + dateDisplay + "');", true);
                    // MailsendT or MailsendF reports the outcome on the client; SendmailFilter and
                    // Display are queued for both outcomes.
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript14", "MailsendT();", true);
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript19", "SendmailFilter();", true);
                    cmbclient.SelectedIndex = CurrentPage;
                    string dateDisplay = oconverter.ArrangeDate2(dtFor.Value.ToString());
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "DISPLAY26", "Display('" + dateDisplay + "');", true);
                    ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript21", "MailsendF();", true);
                }
            }
            else
            {
                // Each entry's table becomes one row of the combined body, and EmailHtmal is
                // cleared before the next build.
                str = str + "<tr><td>" + EmailHtmal + "</td></tr>";
                    EmailHtmal = "";
            }

        }

        // SubClients returns an empty string when no employees were picked, so the group mail is
        // skipped.
        if (SubClients != "") 
        {
            // The ids come from the EM callback, which stores them unquoted and separated by
            // commas.
            string[] broOfClient = SubClients.ToString().Split(',');

            if (rbClientUser.Checked == true)
            {
                for (int i = 0; i < broOfClient.Length; i++)
                {
                    // The combined rows are wrapped in an outer table of the same 900px width as
                    // the individual bodies.
                    string str10 = "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"0\">" + str + "</table>";

                   
                    string str11 =  broOfClient[i].ToString();
                    string date = oconverter.ArrangeDate2(dtFor.Value.ToString());
                    string Subject1 = "Margin Stock For  " + date;
                    // Each employee id receives the same combined body; the result only decides
                    // which message script is queued.
                    if (oDBEngine.SendReportSt(str10, str11, date, Subject1) == true)
                    {
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript20", "SendmailFilter();", true);
                        string dateDisplay = oconverter.ArrangeDate2(dtFor.Value.ToString());
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "DISPLAY12", "Display('" + dateDisplay + "');", true);
                        cmbclient.SelectedIndex = CurrentPage;
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "Script05", "MailsendT();", true);
                    }
                    else
                    {
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "JScript19", "SendmailFilter();", true);
                        string dateDisplay = oconverter.ArrangeDate2(dtFor.Value.ToString());
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "DISPLAY26", "Display('" + dateDisplay + "');", true);
                        cmbclient.SelectedIndex = CurrentPage;
                        ScriptManager.RegisterStartupScript(this, this.GetType(), "Script01", "MailsendF();", true);
                    }

                }

            }
        }
    }

    /// <summary>
    /// Builds the mail body for the selected client with the same sections, filters and totals as
    /// fn_htmlReport_0. The layout differs: a fixed 900px width, 8pt font, a coloured header row
    /// and peach total rows. It writes only EmailHtmal and leaves the page display untouched.
    /// </summary>
    private void fn_EmailhtmlReport_0()
    {
        string staticGrid = string.Empty;
        staticGrid = "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"1\">";
        int plog = 0;
        decimal totVal = new decimal(0);
        decimal GrandVal = new decimal(0);
        string client = null; string depositoryclient = null; string salepurclient = null;
        string stryHead = string.Empty;

        // The header row differs from the on-screen version only in its colours; its Account Name
        // column again depends on chkAc.
        stryHead = "<tr style=\"background-color:#BB694D;color:White;\">";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\">Scrip</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
        if (chkAc.Checked)
        {
            stryHead += "<td align=\"center\" style=\"font-size:10pt;\" >Account Name</td>";
        }
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Quantity</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Rate</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";

        DataView pending = new DataView();
        pending = ds.Tables[0].DefaultView;
        // Same client filter as on screen, applied to the item Button1_Click has just selected.
        pending.RowFilter = "client ='" + cmbclient.SelectedItem.Value + "'";
        DataTable pendingonly = new DataTable();
        pendingonly = pending.ToTable();
        if (pendingonly.Rows.Count > 0) //----Pending
        {

            staticGrid = staticGrid + "<tr style=\"background-color:lavender ;text-align:left\">";
            if (chkAc.Checked)
            {
                staticGrid = staticGrid + "<td align=\"left\" colspan=8 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + pendingonly.Rows[0]["clientname"]
                    + "</b>";
            }
            else
            {
                staticGrid = staticGrid + "<td align=\"left\" colspan=7 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + pendingonly.Rows[0]["clientname"]
                    + "</b>";
                if (ddlDPAc.SelectedItem.Value.ToString() != "0")
                {

                    staticGrid = staticGrid + " <b>For A/C : <span style=\"color: Maroon\">[" + pendingonly.Rows[0]["accname"] + "</sapn>]</b>";

                }
                staticGrid = staticGrid + "</td></tr>";
            }
            // The heading row spans seven columns here.
            staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\" colspan=\"7\"><td  colspan=\"7\"><b>Margin/Holdback Stocks</b></td></tr>";
            client = pendingonly.Rows[0]["client"].ToString();
            staticGrid = staticGrid + stryHead;
            for (int j = 0; j < pendingonly.Rows.Count; j++)
            {
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                if (pendingonly.Rows[j]["Scrip"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["Scrip"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["segmentname"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["segmentname"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["isinno"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["isinno"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (chkAc.Checked)
                {
                    if (pendingonly.Rows[j]["accname"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + pendingonly.Rows[j]["accname"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                }
                if (pendingonly.Rows[j]["qty"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(pendingonly.Rows[j]["qty"]))
                        + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["closeprice"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(pendingonly.Rows[j]["closeprice"])) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["haircut"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(pendingonly.Rows[j]["haircut"]))
                        + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (pendingonly.Rows[j]["calvalue"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(pendingonly.Rows[j]["calvalue"])) + "</td>";
                    totVal = totVal + Convert.ToDecimal(pendingonly.Rows[j]["calvalue"]);
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                // Rows are closed with </tr> in the mail version.
                staticGrid = staticGrid + "</tr>";
            }
            staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
            if (chkAc.Checked)
            {
            staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td  colspan=8 align=right>";
            }
            else
            {
                staticGrid = staticGrid + "<td colspan=7>&nbsp;</td></tr><tr style=\"background-color:White;\"><td  colspan=7 align=right>";
            }
            staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";

            staticGrid = staticGrid + "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"1\">";
            staticGrid = staticGrid + "<tr style=\"background-color: #FFD4AA; color: Black;\"><td align=\"right\" style=\"nowrap=nowrap;\"><b>Total: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(totVal)) + "</td></tr>";
            staticGrid = staticGrid + "</table></div></td></tr>";
            GrandVal = GrandVal + totVal;
            totVal = new decimal(0);
        }
        if (chksale.Checked)
        {

            DataView oSalePendingSelect = new System.Data.DataView();
            oSalePendingSelect = ds.Tables[1].DefaultView;
            oSalePendingSelect.RowFilter = "client ='" + cmbclient.SelectedItem.Value + "'";
            DataTable oSalePendingOnly = new DataTable();
            oSalePendingOnly = oSalePendingSelect.ToTable();
            if (oSalePendingOnly.Rows.Count > 0)// ----Sale.
            {
                if (client == null) //----Client Name
                {
                    // Name cell for a client with no margin rows; client then holds the client id.
                    staticGrid = staticGrid + "<td align=\"left\" colspan=8><b>" + oSalePendingOnly.Rows[0]["clientnamesale"] + "</b></td></tr>";
                    client = oSalePendingOnly.Rows[0]["client"].ToString();
                }
                staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>Pending Purchase/Sales(-)</b></td></tr>";
                staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Settlement</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Qty</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Net Value</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
                // Marks the shared sale/purchase heading as printed.
                salepurclient = oSalePendingOnly.Rows[0]["clientnamesale"].ToString();
                for (int j = 0; j < oSalePendingOnly.Rows.Count; j++)
                {
                    plog++;
                    staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                    if (oSalePendingOnly.Rows[j]["Scripsale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["Scripsale"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["segmentnamesale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["segmentnamesale"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["isinnosale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["isinnosale"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["settno"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oSalePendingOnly.Rows[j]["settno"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["qtysale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oSalePendingOnly.Rows[j]["qtysale"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["netvaluesale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oSalePendingOnly.Rows[j]["netvaluesale"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["haircutsale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oSalePendingOnly.Rows[j]["haircutsale"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oSalePendingOnly.Rows[j]["calvaluesale"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oSalePendingOnly.Rows[j]["calvaluesale"]))
                            + "</td>";
                        totVal = totVal + Convert.ToDecimal(oSalePendingOnly.Rows[j]["calvaluesale"]);
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    staticGrid = staticGrid + "</tr>";
                }
            }
        }

        if (chkpur.Checked)
        {
            DataView oSelectPurchase = new System.Data.DataView();
            oSelectPurchase = ds.Tables[2].DefaultView;
            oSelectPurchase.RowFilter = "client ='" + cmbclient.SelectedItem.Value + "'";
            DataTable oPurchaseOnly = new DataTable();
            oPurchaseOnly = oSelectPurchase.ToTable();
            if (oPurchaseOnly.Rows.Count > 0)//-----Purchase
            {
                if (client == null)//----Client Name
                {
                    staticGrid = staticGrid + "<td align=\"left\" colspan=8><b>" + oPurchaseOnly.Rows[0]["clientnamepur"] + "</b></td></tr>";
                    client = oPurchaseOnly.Rows[0]["client"].ToString();
                }
                // Purchases print the heading only when sales did not.
                if (salepurclient == null)
                {
                    staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>Pending Purchase/Sales(-)</b></td></tr>";
                    staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Settlement</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Qty</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Net Value</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                    staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
                }

                for (int j = 0; j < oPurchaseOnly.Rows.Count; j++)
                {
                    plog++;
                    staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                    if (oPurchaseOnly.Rows[j]["Scrippur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["Scrippur"].ToString() + "</td>";
                    }

                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["segmentnamepur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["segmentnamepur"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["isinnopur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["isinnopur"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["settno"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oPurchaseOnly.Rows[j]["settno"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["qtypur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oPurchaseOnly.Rows[j]["qtypur"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["netvaluepur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oPurchaseOnly.Rows[j]["netvaluepur"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["haircutpur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oPurchaseOnly.Rows[j]["haircutpur"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oPurchaseOnly.Rows[j]["calvaluepur"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oPurchaseOnly.Rows[j]["calvaluepur"])) + "</td>";
                        totVal = totVal + Convert.ToDecimal(oPurchaseOnly.Rows[j]["calvaluepur"]);
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    staticGrid = staticGrid + "</tr>";
                }
            }
        }

        // Combined sale and purchase total, shown only when nonzero, then folded into GrandVal.
        if (totVal != new decimal(0))
        {
            staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
            staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td  colspan=8 align=right>";
            staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";

            staticGrid = staticGrid + "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"1\">";


            staticGrid = staticGrid + "<tr style=\"background-color: #FFD4AA; color: Black;\"><td align=\"right\" style=\"nowrap=nowrap;\"><b>Total: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(totVal)) + "</td></tr>";
            staticGrid = staticGrid + "</table></div></td></tr>";
        }

        GrandVal = GrandVal + totVal;
        totVal = new decimal(0);


        if (chkdp.Checked)
        {
            DataView oSelectDeposit = new DataView();
            oSelectDeposit = ds.Tables[3].DefaultView;
            oSelectDeposit.RowFilter = "client ='" + cmbclient.SelectedItem.Value + "'";
            DataTable oDeposit = new DataTable();
            oDeposit = oSelectDeposit.ToTable();
            if (oDeposit.Rows.Count > 0)//---------Deposit TAble.
            {
                if (client == null)//----Client Name
                {
                    staticGrid = staticGrid + "<td align=\"left\" colspan=8><b>" + oDeposit.Rows[0]["clientname"] + "</b></td></tr>";
                    client = oDeposit.Rows[0]["client"].ToString();
                }
                staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>DP Holding</b></td></tr>";
                staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Ben Acc.</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Free</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Close Price</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
                // Marks the DP heading so the Tables[4] block reuses it.
                depositoryclient = oDeposit.Rows[0]["client"].ToString();

                for (int j = 0; j < oDeposit.Rows.Count; j++)
                {
                    plog++;
                    staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                    if (oDeposit.Rows[j]["Scrip"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["Scrip"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["segmentname"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["segmentname"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["ISINNo"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["ISINNo"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["benaccno"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oDeposit.Rows[j]["benaccno"].ToString() + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["Free"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oDeposit.Rows[j]["Free"])) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["closeprice"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oDeposit.Rows[j]["closeprice"])) + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["haircut"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oDeposit.Rows[j]["haircut"]))
                            + "</td>";
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    if (oDeposit.Rows[j]["ISINValue"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oDeposit.Rows[j]["ISINValue"])) + "</td>";
                        totVal = totVal + Convert.ToDecimal(oDeposit.Rows[j]["ISINValue"]);
                    }
                    else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                    staticGrid = staticGrid + "</tr>";
                }
            }
        }

        // Tables[4] is read regardless of chkdp, as in the page version.
        DataView oSelectHolding = new DataView();
        oSelectHolding = ds.Tables[4].DefaultView;
        oSelectHolding.RowFilter = "client ='" + cmbclient.SelectedItem.Value + "'";
        DataTable oHolding = new DataTable();
        oHolding = oSelectHolding.ToTable();
        if (oHolding.Rows.Count > 0)//---------Deposit TAble.
        {
            if (client == null)//----Client Name
            {
                staticGrid = staticGrid + "<td align=\"left\" colspan=8><b>" + oHolding.Rows[0]["clientname"] + "</b></td></tr>";
            }
            // The DP heading is printed here only if Tables[3] printed none.
            if (depositoryclient == null)
            {
                staticGrid = staticGrid + "<tr style=\"background-color:white ;text-align:left\"><td><b>DP Holding</b></td></tr>";
                staticGrid = staticGrid + "<tr style=\"background-color: #DBEEF3;\">";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Scrip</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Segment</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >ISIN</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Ben Acc.</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Free</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Close Price</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Haircut (%)</td>";
                staticGrid = staticGrid + "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;\" >Value</td></tr>";
            }
            for (int j = 0; j < oHolding.Rows.Count; j++)
            {
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                if (oHolding.Rows[j]["Scrip"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["Scrip"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["segmentname"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["segmentname"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["ISINNo"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["ISINNo"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["benaccno"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oHolding.Rows[j]["benaccno"].ToString() + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["Free"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(oHolding.Rows[j]["Free"])) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["closeprice"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oHolding.Rows[j]["closeprice"])) + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["haircut"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(oHolding.Rows[j]["haircut"]))
                        + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (oHolding.Rows[j]["ISINValue"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oHolding.Rows[j]["ISINValue"]))
                        + "</td>";
                    totVal = totVal + Convert.ToDecimal(oHolding.Rows[j]["ISINValue"]);
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                staticGrid = staticGrid + "</tr>";
            }
        }
        if (totVal != new decimal(0))
        {
            staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
            staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td  colspan=8 align=right>";
            staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";

            staticGrid = staticGrid + "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"1\">";
            staticGrid = staticGrid + "<tr style=\"background-color: #FFD4AA; color: Black;\"><td align=\"right\" style=\"nowrap=nowrap;\"><b>Total: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(totVal)) + "</td></tr>";
            staticGrid = staticGrid + "</table></div></td></tr>";
        }
        // The DP subtotal joins GrandVal; the ledger and cash margin amounts are added directly
        // below.
        GrandVal = GrandVal + totVal;



        // Ledger balance row without a name check, unlike the page version; the amount goes
        // straight into GrandVal.
        if (chkledgerbaln.Checked)
        {
            DataView oSelectLedger = new DataView();
            oSelectLedger = ds.Tables[6].DefaultView;
            oSelectLedger.RowFilter = "closingclinet ='" + cmbclient.SelectedItem.Value + "'";
            DataTable oLedger = new DataTable();
            oLedger = oSelectLedger.ToTable();
            if (oLedger.Rows.Count > 0)
            {
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                staticGrid = staticGrid + "<td colspan=7 align=\"Left\">Ledger Balance </td>";
                if (oLedger.Rows[0]["amount"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oLedger.Rows[0]["amount"]))
                        + "</td>";
                    GrandVal = GrandVal + Convert.ToDecimal(oLedger.Rows[0]["amount"]);
                }

                else
                {
                    staticGrid = staticGrid + "<td>&nbsp;</td>";
                }
                staticGrid = staticGrid + "<tr>";
            }
        }
        // Cash margin row, built and added to GrandVal the same way as the ledger balance.
        if (chkcashmargin.Checked)
        {
            DataView oSelectcashmargin = new DataView();
            oSelectcashmargin = ds.Tables[7].DefaultView;
            oSelectcashmargin.RowFilter = "closingclinet ='" + cmbclient.SelectedItem.Value + "'";
            DataTable oselectcashmargin = new DataTable();
            oselectcashmargin = oSelectcashmargin.ToTable();
            if (oselectcashmargin.Rows.Count > 0)
            {
                plog++;
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                staticGrid = staticGrid + "<td colspan=7 align=\"Left\">Margin Dep.</td>";
                if (oselectcashmargin.Rows[0]["amount"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(oselectcashmargin.Rows[0]["amount"]))
                        + "</td>";
                    GrandVal = GrandVal + Convert.ToDecimal(oselectcashmargin.Rows[0]["amount"]);
                }
                else
                {
                    staticGrid = staticGrid + "<td>&nbsp;</td>";
                }
                staticGrid = staticGrid + "</tr>";
            }
        }




        // NET footer with GrandVal, the same sum as the page's NET for this client.
        staticGrid = staticGrid + "<tr style=\"height:1px;background-color:White;\">";
        staticGrid = staticGrid + "<td colspan=8>&nbsp;</td></tr><tr style=\"background-color:White;\"><td colspan=8 align=right>";
        staticGrid = staticGrid + "<div style=\"border: solid 1px balck;width=50%\">";
        staticGrid = staticGrid + "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"1\">";
        staticGrid = staticGrid + "<tr style=\"background-color: #FFD4AA; color: Black;\"><td align=\"right\" style=\"nowrap=nowrap;\"><b>NET: </b>&nbsp;&nbsp;&nbsp;" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(GrandVal)) + "</td></tr>";
        staticGrid = staticGrid + "</table></div></td></tr>";

        staticGrid = staticGrid + "</table>";
        // Button1_Click reads this immediately after the call.
        EmailHtmal = staticGrid;
    }

    /// <summary>
    /// Mail version of fn_htmlReport_3 for the selected account, with the same pr grouping,
    /// subtotals and NET in the 900px mail style. The result goes to EmailHtmal rather than the
    /// page.
    /// </summary>
    private void fn_EmailhtmlReport_3()
    {
        string staticGrid = string.Empty;
        staticGrid = "<table width=\"900px\" style=\"font-size:8pt;\" cellspacing=\"0\" cellpadding=\"0\" border=\"1\">";
        int plog = 0;
        decimal val = new decimal(0);
        decimal val2 = new decimal(0);
        decimal val3 = new decimal(0);
        decimal val4 = new decimal(0);
        string client = null;
        string stryHead = string.Empty;

        stryHead = "<tr style=\"background-color: #DBEEF3;\">";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=60%;\" >Client Name</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Quantity</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Rate</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Haircut (%)</td>";
        stryHead += "<td align=\"center\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\" >Value</td></tr>";

        System.Data.DataView dabind = new System.Data.DataView();
        dabind = ds.Tables[0].DefaultView;
        dabind.RowFilter = "account ='" + cmbclient.SelectedItem.Value + "'";
        System.Data.DataTable dabinded = new System.Data.DataTable();
        dabinded = dabind.ToTable();
        if (dabinded.Rows.Count > 0)
        {
            staticGrid = staticGrid + "<tr style=\"background-color:lavender ;text-align:left\">";
            staticGrid = staticGrid + "<td align=\"left\" colspan=5 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + dabinded.Rows[0]["accname"]
                + "</b></td></tr>";

            staticGrid = staticGrid + stryHead;

            for (int j = 0; j < dabinded.Rows.Count; j++)
            {
                plog++;

                // A change in pr closes the previous group and opens a new one, as in the page
                // version, so rows with the same pr must be adjacent.
                if (client != dabinded.Rows[j]["pr"].ToString())
                {
                    // A subtotal is written for the finished group only when its value is nonzero;
                    // its sums then fold into val2 and val4.
                    if (val != new decimal(0))
                    {
                        staticGrid = staticGrid + "<tr><td align=\"left\" style=\"nowrap=nowrap;\"><b>Total: </b></td>";
                        staticGrid = staticGrid + "<td  align=\"right\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(val3))
                            + "</td>";
                        staticGrid = staticGrid + "<td>&nbsp;</td>";
                        staticGrid = staticGrid + "<td>&nbsp;</td>";
                        staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(val))
                            + "</td></tr>";
                        val2 = val2 + val;
                        val4 = val4 + val3;
                        val = new decimal(0);
                        val3 = new decimal(0);
                    }

                    if (dabinded.Rows[j]["Scrip"].ToString() != "")
                    {
                        staticGrid = staticGrid + "<tr style=\"background-color:White ;text-align:center\">";
                        staticGrid = staticGrid + "<td align=\"left\" colspan=5 style=\"font-size:10pt;nowrap=nowrap;\"><b>" + dabinded.Rows[j]["Scrip"].ToString() + "</b>";
                        if (dabinded.Rows[j]["isinno"].ToString() != "")
                        {
                            staticGrid = staticGrid + " [" + dabinded.Rows[j]["isinno"].ToString() + "]</td></tr>";
                        }
                        else
                        {
                            staticGrid = staticGrid + "&nbsp;</td></tr>";
                        }
                    }
                    else { staticGrid = staticGrid + "<tr><td colspan=5>&nbsp;</td></tr>"; }
                }
                client = dabinded.Rows[j]["pr"].ToString();
                staticGrid = staticGrid + "<tr style=\"background-color: " + GetRowColor(plog) + " ;text-align:center\">";
                if (dabinded.Rows[j]["clientname"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"left\" style=\"font-size:10pt;nowrap=nowrap;width=60%;\">" + dabinded.Rows[j]["clientname"].ToString()
                        + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["sumqty"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(dabinded.Rows[j]["sumqty"]))
                        + "</td>";
                    val3 = val3 + Convert.ToDecimal(dabinded.Rows[j]["sumqty"]);
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["closeprice"].ToString() != "")
                {

                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(dabinded.Rows[j]["closeprice"]))
                        + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["haircut"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvaluecheckorginaldecimaltwoorfour(Convert.ToDecimal(dabinded.Rows[j]["haircut"]))
                        + "</td>";
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                if (dabinded.Rows[j]["calvalue"].ToString() != "")
                {
                    staticGrid = staticGrid + "<td align=\"right\" style=\"font-size:10pt;nowrap=nowrap;width=10%;\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(dabinded.Rows[j]["calvalue"]))
                        + "</td>";
                    val = val + Convert.ToDecimal(dabinded.Rows[j]["calvalue"]);
                }
                else { staticGrid = staticGrid + "<td>&nbsp;</td>"; }
                staticGrid = staticGrid + "</tr>";
            }
            // Final subtotal for the last group, which no later pr change closes.
            staticGrid = staticGrid + "<tr><td align=\"left\" style=\"nowrap=nowrap;\"><b>Total: </b></td>";
            staticGrid = staticGrid + "<td  align=\"right\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(val3))
                + "</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(val))
                + "</td></tr>";
            val2 = val2 + val;
            val4 = val4 + val3;

            // NET totals across all groups of the account.
            staticGrid = staticGrid + "<tr><td align=\"left\" style=\"nowrap=nowrap;\"><b>NET: </b></td>";
            staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvalueWithounDecimalPlaceOriginalSign(Convert.ToDecimal(val4))
                + "</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td>&nbsp;</td>";
            staticGrid = staticGrid + "<td align=\"right\">" + oconverter.getFormattedvaluewithoriginalsign(Convert.ToDecimal(val2))
                + "</td></tr>";

        }
        staticGrid = staticGrid + "</table>";
        // Read by Button1_Click, which appends it to the body sent to the SubClients recipients.
        EmailHtmal = staticGrid;
    }

    #endregion
}
