/*
 * Imports an e-invoice acknowledgement CSV. The upload is saved under the SaveCSV web folder and
 * copied to the SaveCSVsql location. The procedure Import_eInvoiceAck is then called with the
 * user's segment, the copy's path and the user id. The first cell of the first result table is
 * alerted, and a non-empty second table is bound to the missing-products grid. Both file copies
 * are deleted in the finally block whatever the outcome.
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
using DevExpress.Web.ASPxGridView;
using System.IO;
using BusinessLogicLayer;

public partial class management_Import_eInvoiceAck : System.Web.UI.Page
{
    /// <summary>
    /// Holds only the uploaded file's name, not a directory.
    /// </summary>
    string FilePath = "";
    DBEngine oDBEngine = new DBEngine(string.Empty);
    GenericStoreProcedure oGenericStoreProcedure;
    GenericMethod oGenericMethod;

    /// <summary>
    /// Unlike the reconciliation page, the access check runs only on the first request, never on
    /// postbacks.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {


            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");

        }
        Page.ClientScript.RegisterStartupScript(GetType(), "PageLoad", "<script>PageLoad();</script>");
    }
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        string path = string.Empty, sPath = string.Empty;
        oGenericMethod = new GenericMethod();
        oGenericStoreProcedure = new GenericStoreProcedure();
        try
        {


            // The extension is compared in lower case, so ".CSV" passes. With no file chosen, the
            // extension is "" and the alert is shown.
            string strFileType = Path.GetExtension(OFDSelectFile.FileName).ToString().ToLower();
            if (strFileType != ".csv")
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "JScript13", "<script language='javascript'>alert('Choose a CSV file.');</script>");
                return;
            }
            string strFilePath = Path.GetFullPath(OFDSelectFile.PostedFile.FileName);

            FilePath = Path.GetFileName(OFDSelectFile.PostedFile.FileName);
            
            // The SaveCSV setting is joined by plain concatenation, so it must end with a path
            // separator. MapPath turns the result into a disk path.
            path = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + FilePath);
            OFDSelectFile.PostedFile.SaveAs(path);

            FileInfo oFileInfo = new FileInfo(path);
            sPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], FilePath);
            FileInfo oFileInfo1 = new FileInfo(path);


            string[] strSplitArr = new string[3];
            // Overwrite is on, so an earlier file of the same name is replaced.
            File.Copy(path, sPath, true);


            if (OFDSelectFile.HasFile)
            {
                // Replaces the page-level DBEngine with one on DBConnectionDefault, used below for
                // GetDate.
                oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
                
                
                oGenericStoreProcedure = new GenericStoreProcedure();
                oGenericMethod = new GenericMethod();
                // Without a userid nothing is imported, but the finally block still deletes both
                // copies.
                if(Session["userid"]!=null)
                {
                    // Each entry is a "name|type|size|value|direction" string, for example
                    // "ModifyUser|Varchar|50|<user id>|Rec".
                    strSplitArr[0] = "Segment|" + GenericStoreProcedure.ParamDBType.Varchar + "|100|" + Session["UserSegID"].ToString() + "|" + GenericStoreProcedure.ParamType.Rec;
                    strSplitArr[1] = "FilePath|" + GenericStoreProcedure.ParamDBType.Varchar + "|250|" + sPath.ToString().Trim() + "|" + GenericStoreProcedure.ParamType.Rec;
                    strSplitArr[2] = "ModifyUser|" + GenericStoreProcedure.ParamDBType.Varchar + "|50|" + Session["userid"].ToString() + "|" + GenericStoreProcedure.ParamType.Rec;
   
                    DataSet ds = oGenericStoreProcedure.Procedure_DataSet(strSplitArr, "Import_eInvoiceAck");
                
                    ViewState["dataset"] = ds;

                    // Debug output is enabled when GetGlobalSettingsValue returns 1 for the
                    // segment id joined to "GS_DEBUGSTATE" with '~'. The output file name is
                    // stamped to the second.
                    if (oGenericMethod.CallGeneric_ScalerFunction_Int("GetGlobalSettingsValue", Session["UserSegID"].ToString() + "~GS_DEBUGSTATE") == 1)
                    {
                        string ls_dt = oDBEngine.GetDate().ToString("yyyyMMddHHmmss");
                        string saveLocat = "../ExportFiles/ServerDebugging/Import_eInvoiceAck" + ls_dt + ".txt";
                        oGenericMethod.WriteFile(oGenericStoreProcedure.PrepareExecuteSpContent(strSplitArr, "Import_eInvoiceAck"), saveLocat, false);
                    }
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // JavaScriptStringEncode escapes quotes and line breaks, so the
                            // message cannot end the alert's string literal.
                            Page.ClientScript.RegisterStartupScript(GetType(), "JScript14", "<script language='javascript'>alert('" + HttpUtility.JavaScriptStringEncode(ds.Tables[0].Rows[0][0].ToString()) + "');</script>");
                        }
                        // Tables[1] is read whenever at least one table exists, so the procedure
                        // is expected to return a second result set.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            GvMissingProducts.DataSource = ds.Tables[1];
                            GvMissingProducts.DataBind();
                            Page.ClientScript.RegisterStartupScript(GetType(), "JScript17", "<script language='javascript'>HideShowGrid('1');</script>");
                        }
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any failure, including saving or copying the file, gives the same generic alert. The
            // exception details are not shown.
            Page.ClientScript.RegisterStartupScript(GetType(), "JScript18", "<script language='javascript'>alert('ERROR: the file could not be imported.');</script>");
        }
        finally
        {
            // After the early return for a non-CSV file, path and sPath are still empty, so
            // File.Exists returns false and nothing is deleted.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (File.Exists(sPath))
            {
                File.Delete(sPath);
            }
        }
    }

}
