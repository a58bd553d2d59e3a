/*
 * Builds a table of rows, each with a checkbox, a group type and a group dropdown, for one
 * contact, and inserts ticked group assignments into tbl_trans_group. The contact key is the
 * session segment ID joined to an internal ID that Page_Load reads from one of two session values.
 * GroupMasterBind recreates the rows on every request and stores their count in Counter, and
 * BtnSave_Click walks that many rows by control ID. BtnAdd_Click and BtnSave_Click switch the view
 * between the table panel and the grid panel.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessLogicLayer;

public partial class management_frmNsdlClients_Groups : System.Web.UI.Page
{
    DBEngine objEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);

    string InterNalId;
    protected void Page_Load(object sender, EventArgs e)
    {
        // With formtype present, the internal ID comes from Session["InternalId"] and seven tabs
        // are disabled; otherwise it comes from Session["KeyVal_InternalID"]. The chosen session
        // value must be set, since ToString is called on it.
        if (Request.QueryString["formtype"] != null)
        {
            InterNalId = Session["InternalId"].ToString();
            TabVisibility();

        }
        else
        {
            InterNalId = System.Web.HttpContext.Current.Session["KeyVal_InternalID"].ToString();
        }
        // Same segment-plus-internal-ID key that the queries below use as grp_contactId.
        Session["KeyVal_InternalID_New"] = HttpContext.Current.Session["usersegid"] + InterNalId;
        // Runs on postbacks too, because the rows are dynamic controls that BtnSave_Click can find
        // by ID only if they are recreated in this request.
        GroupMasterBind();

    }
    public void GroupMasterBind()
    {

        int counter = 0;
        // Clears the rows first so that a repeated call does not append duplicates.
        this.TableBind.Rows.Clear();
        // Returns one row per distinct group type, with ID set to the contact's assigned group for
        // that type if there is one; the two-column result holds Length / 2 rows.
        string[,] groupType = objEngine.GetFieldValue("tbl_master_groupMaster gpm", "distinct gpm_type,(select grp_groupMaster from tbl_trans_group where tbl_trans_group.grp_groupType = gpm_type and tbl_trans_group.grp_contactId = '" + (HttpContext.Current.Session["usersegid"] + InterNalId).Replace("'", "''") + "') as ID", null, 2);
        for (int i = 0; i < (groupType.Length / 2); i++)
        {
            if (groupType[i, 0] != null)
            {
                CheckBox chkbx = new CheckBox();
                // IDs use counter rather than i, so they stay consecutive even when a type is
                // skipped; BtnSave_Click relies on chk0 through chkN-1.
                chkbx.ID = "chk" + counter;

                Label lbl = new Label();
                lbl.ID = "lbl" + counter;
                lbl.Text = groupType[i, 0];

                DropDownList ddl = new DropDownList();
                ddl.ID = "ddl" + counter;
                ddl.Width = 250;

                string[,] group = objEngine.GetFieldValue("tbl_master_groupMaster", "gpm_id,gpm_description", "gpm_Type='" + groupType[i, 0].Replace("'", "''") + "'", 2, "gpm_description");
                // A first cell of 'n' is treated as no groups for this type; such a type gets no
                // row and does not advance counter.
                if (group[0, 0] != "n")
                {
                    objEngine.AddDataToDropDownList(group, ddl);
                    // A type that already has a group for this contact starts ticked, with that
                    // group preselected.
                    if (groupType[i, 1] != "")
                    {
                        chkbx.Checked = true;
                        ddl.SelectedValue = groupType[i, 1];

                    }

                    TableCell TblCellr = new TableCell();
                    TableCell TblCell = new TableCell();
                    TableCell TblCell1 = new TableCell();
                    TableRow TblRow = new TableRow();
                    TblCell1.HorizontalAlign = HorizontalAlign.Right;
                    TblCell1.Controls.Add(chkbx);
                    TblRow.Cells.Add(TblCell1);
                    TblCell.HorizontalAlign = HorizontalAlign.Right;
                    TblCell.Controls.Add(lbl);
                    TblRow.Cells.Add(TblCell);
                    TblCellr.HorizontalAlign = HorizontalAlign.Left;
                    TblCellr.Controls.Add(ddl);
                    TblRow.Cells.Add(TblCellr);

                    TableBind.Rows.Add(TblRow);
                    counter++;
                }
            }
        }
        // Counter carries the row count to BtnSave_Click, which loops from 0 up to this value.
        Counter.Text = counter.ToString();


    }

    protected void BtnSave_Click(object sender, EventArgs e)
    {
        int userid = Convert.ToInt32(HttpContext.Current.Session["userid"]);
        // Drops the time part of the engine's date by formatting it as a short date and parsing it
        // back.
        DateTime CreateDate = Convert.ToDateTime(objEngine.GetDate().ToShortDateString());
        for (int i = 0; i < Convert.ToInt32(Counter.Text); i++)
        {
            Table TableBind;
            Label lbl = new Label();
            TableBind = (Table)TablePanel.FindControl("TableBind");
            lbl = (Label)TableBind.FindControl("lbl" + i);
            CheckBox chk = (CheckBox)TableBind.FindControl("chk" + i);
            DropDownList ddl = (DropDownList)TableBind.FindControl("ddl" + i);
            Unit width = ddl.Width; width.Equals(500);
            // Checks whether the contact already has any group of this type; the label text is the
            // group type.
            string[,] Sc = objEngine.GetFieldValue("tbl_trans_group", "grp_contactId", " grp_contactId='" + (HttpContext.Current.Session["usersegid"] + InterNalId).Replace("'", "''") + "' and grp_groupType='" + lbl.Text.Replace("'", "''") + "'", 1);
            // Inserts only when no group exists and the box is ticked; existing assignments are
            // neither changed nor removed here, whatever the checkbox or dropdown now shows.
            if (Sc[0, 0] == "n")
            {
                if (chk.Checked)
                {
                    // Values go in as quoted SQL literals; CreateDate is written in its default
                    // string form and userid as a number inside quotes.
                    objEngine.InsurtFieldValue("tbl_trans_group", "grp_groupMaster,grp_contactId,grp_groupType,CreateDate,CreateUser", "'" + ddl.SelectedItem.Value.Replace("'", "''") + "','" + (HttpContext.Current.Session["usersegid"] + InterNalId).Replace("'", "''") + "','" + lbl.Text.Replace("'", "''") + "','" + CreateDate + "','" + userid + "'");
                }
            }
        }
        // Rebinds the grid so that new assignments appear, then shows the grid panel in place of
        // the table.
        GroupMasterGrid.DataBind();
        TablePanel.Visible = false;
        GridPanel.Visible = true;
        BtnAdd.Visible = true;
    }

    protected void BtnAdd_Click(object sender, EventArgs e)
    {
        // Reverses the panel switch done at the end of BtnSave_Click.
        BtnAdd.Visible = false;
        GridPanel.Visible = false;
        TablePanel.Visible = true;
    }

    /// <summary>
    /// Disables seven named tabs of ASPxPageControl1; Page_Load calls it only when formtype is in
    /// the query string.
    /// </summary>
    public void TabVisibility()
    {
        DevExpress.Web.ASPxTabControl.TabPage tb1 = ASPxPageControl1.TabPages.FindByName("Documents");
        tb1.Enabled = false;
        tb1 = ASPxPageControl1.TabPages.FindByName("General");
        tb1.Enabled = false;
        tb1 = ASPxPageControl1.TabPages.FindByName("JointHolders");
        tb1.Enabled = false;
        tb1 = ASPxPageControl1.TabPages.FindByName("BankDetail");
        tb1.Enabled = false;
        tb1 = ASPxPageControl1.TabPages.FindByName("Nominee_POA");
        tb1.Enabled = false;
        tb1 = ASPxPageControl1.TabPages.FindByName("Remarks");
        tb1.Enabled = false;
        tb1 = ASPxPageControl1.TabPages.FindByName("OtherDetail");
        tb1.Enabled = false;
    }
}
