/*
 * Imports a trade CSV uploaded from the page. It saves the file on the web server, copies it to a
 * second configured folder and passes that copy's path to one of two stored procedures, chosen by
 * ComboChooseFile. The ReImport/Delete flags come from ComboReImpOrDel, while the lock and expiry
 * dates and the user, company and segment ids come from session. The returned DataSet drives
 * either an alert or up to three grids, which client script functions show. Both file copies are
 * deleted in a finally block, so neither outlives the request.
 */
#region NameSpaces

using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ExportCSV.Classes;

using System.Data.SqlClient;


using System.Web.Configuration;

using System.IO;

using BusinessLogicLayer;

using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
#endregion NameSpaces



public partial class management_Frm_OCBCTRADES : System.Web.UI.Page
  {
      private FileInfo FFIXCSV;
      private FileInfo scriptxt;
      private GenericStoreProcedure oGenericStoreProcedure;
      private GenericMethod oGenericMethod;

      public string[] InputName = new string[8];
      public string[] InputType = new string[8];
      public string[] InputValue = new string[8];
      BusinessLogicLayer.Converter oconverter = new BusinessLogicLayer.Converter();
      string OutPut;
      string path = "";
      string[] arrobj = new string[2];
      string[] farr = new string[2];
      string[] srrd = new string[4];
      string[] yy1 = new string[4];
      DataTable dt1 = new DataTable();
      string stringdate = "";
      DataTable dt = new DataTable();
      DBEngine oDBEngine = new DBEngine(String.Empty);

      /// <summary>
      /// Mapped path of the web-server copy. It is a field so the finally block in BtnSave_Click
      /// can delete it. It stays null when the request fails before it is set, and
      /// File.Exists(null) returns false, so the cleanup then skips it.
      /// </summary>
      string UploadPath;

      #region PageLoad

      /// <summary>
      /// Runs on every request. A missing userid session value makes the page call the client
      /// SignOff function, and the PageLoad client function is registered in both cases.
      /// </summary>
      protected void Page_Load(object sender, EventArgs e)
      {
           if (System.Web.HttpContext.Current.Session["userid"] == null)
           {
               Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
           }
           

           Page.ClientScript.RegisterStartupScript(GetType(), "PageLoad", "<script>PageLoad();</script>");
      }
      #endregion

      #region Button Save

      protected void BtnSave_Click(object sender, EventArgs e)
      {
          string targetPath = string.Empty;
          try
          {
              string FileExtensons = Path.GetExtension(OFDSelectFile.FileName);
              // Only the extension is checked, and the check ignores case: "TRADES.CSV" passes,
              // while "trades.txt" is rejected before anything is saved.
              if (FileExtensons.ToLower() != ".csv")
              {
                  Page.ClientScript.RegisterStartupScript(GetType(), "JScript13", "<script language='javascript'>alert('Choose a CSV file.');</script>");
                  return;
              }
              string FileNamespath = Path.GetFullPath(OFDSelectFile.PostedFile.FileName);
              string FileNamesWithoutExt = Path.GetFileName(OFDSelectFile.PostedFile.FileName);

              //we will upload the csv in this path
              UploadPath = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + FileNamesWithoutExt);
              
              // The file is saved under the client's bare file name in the folder from the SaveCSV
              // setting, so a second upload with the same name overwrites it.
              OFDSelectFile.PostedFile.SaveAs(UploadPath);

              FileInfo FF = new FileInfo(UploadPath);
              targetPath = Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], FileNamesWithoutExt);
              FFIXCSV = new FileInfo(UploadPath);
              string[] InputName = new string[8];
              string spName = string.Empty;

              // The copy in the SaveCSVsql folder is the path given to the stored procedure as
              // FilePath. Overwrite is true, so a leftover file with the same name does not make
              // the copy throw.
              File.Copy(UploadPath, targetPath, true);


              // HasFile is tested only after the file has been saved and copied. When it is false
              // nothing is imported, but the finally block still removes both copies.
              if (OFDSelectFile.HasFile == true)
              {

                  ClsSQLCSV oClsSQLCSV;


                  oClsSQLCSV = new ExportCSV.Classes.ClsSQLCSV();
                  DBEngine dbengine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
                  // Without a userid in session the import is skipped and no message is shown.
                  if (Session["userid"] != null)
                  {
                      string LckDate = String.Empty;
                      string Reimport=String.Empty;
                      string delete = String.Empty;
                      // ComboReImpOrDel maps as follows: "0" gives ReImport N and Delete N, "1"
                      // gives ReImport Y, and any other value gives Delete Y. At most one flag is
                      // Y.
                      if (Convert.ToString(ComboReImpOrDel.SelectedItem.Value) == "0")
                      {
                          Reimport = "N";
                          delete = "N";
                      }
                      else if (Convert.ToString(ComboReImpOrDel.SelectedItem.Value) == "1")
                      {
                          Reimport = "Y";
                          delete = "N";
                      }
                      else
                      {
                          Reimport = "N";
                          delete = "Y";
                      }
                      DataSet ds;

                      // When no lock date is in session, 1900-01-01 is used so the procedure still
                      // receives a date value.
                      if (Session["LCKTRADE"] != null)
                      {
                          DateTime dat = Convert.ToDateTime(Session["LCKTRADE"]);
                          LckDate = dat.ToString("yyyy-MM-dd");
                      }
                      else
                      {
                          LckDate = "1900-01-01";
                      }
                      if (Convert.ToString(ComboChooseFile.SelectedItem.Value) == "0")
                      {

                          // Each entry is a pipe-separated string of name, DB type, size, value
                          // and parameter kind, the form Procedure_DataSet takes. Slot 3 is filled
                          // after slots 4 to 7, but only the array index fixes its position.
                          spName = "Import_OCBC_Trades";
                          InputName[0] = "FilePath|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "250|" + targetPath.ToString().Trim() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;
                          InputName[1] = "ExcSegmt|" + ((int)GenericStoreProcedure.ParamDBType.String) + "|" + "250|" + HttpContext.Current.Session["usersegid"].ToString() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;
                          InputName[2] = "CompanyID|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "15|" + (HttpContext.Current.Session["LastCompany"]).ToString().Trim() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;
                          InputName[4] = "LckTradeDate|" + ((int)GenericStoreProcedure.ParamDBType.DBDate) + "|" + "20|" + LckDate + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                 
                          // Session ExpireDate is parsed as a date and reformatted to yyyy-MM-dd.
                          // A missing value throws here and ends in the generic import error
                          // alert.
                          InputName[5] = "ExpireDate|" + ((int)GenericStoreProcedure.ParamDBType.DBDate) + "|" + "50|" + Convert.ToDateTime(Session["ExpireDate"].ToString()).ToString("yyyy-MM-dd") + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                 
                          InputName[6] = "ReImport|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "1|" + Reimport + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                 
                          InputName[7] = "Delete|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "1|" + delete + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                 
                          InputName[3] = "ModifyUser|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "50|" + Session["userid"].ToString() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                 
                      }
                      else
                      {
                          // The Galaxy procedure takes four entries, so slots 4 to 7 of InputName
                          // stay null in this branch.
                          spName = "Import_OpeningTrades_Galaxy";

                          InputName[0] = "FilePath|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "255|" + targetPath.ToString().Trim() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;
                          InputName[1] = "CompanyID|" + ((int)GenericStoreProcedure.ParamDBType.DBString) + "|" + "10|" + (HttpContext.Current.Session["LastCompany"]).ToString().Trim() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;
                          InputName[2] = "SegmentID|" + ((int)GenericStoreProcedure.ParamDBType.String) + "|" + "250|" + HttpContext.Current.Session["usersegid"].ToString() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                          
                          InputName[3] = "ModifyUser|" + ((int)GenericStoreProcedure.ParamDBType.String) + "|" + "50|" + Session["userid"].ToString() + "|" + (int)GenericStoreProcedure.ParamType.StringValue;                          
                      }


                      oGenericStoreProcedure = new GenericStoreProcedure();
                      ds = oGenericStoreProcedure.Procedure_DataSet(InputName, spName);


                      oGenericMethod = new GenericMethod();
                      // When the GS_DEBUGSTATE global setting for the segment is 1, the text of
                      // the procedure call is written to a timestamped file under
                      // ExportFiles/ServerDebugging. The import itself has already run by this
                      // point.
                      if (oGenericMethod.CallGeneric_ScalerFunction_Int("GetGlobalSettingsValue", Session["UserSegID"].ToString() + "~" + "GS_DEBUGSTATE") == 1)
                      {
                          // The 14-digit yyyyMMddHHmmss stamp gives one debug file name per
                          // procedure per second.
                          string TimeString = dbengine.GetDate().ToString("yyyyMMddHHmmss");
                          string ExportFileName = "../ExportFiles/ServerDebugging/" + spName + TimeString + ".txt";
                          oGenericMethod.WriteFile(oGenericStoreProcedure.PrepareExecuteSpContent(InputName, spName), ExportFileName, false);
                      }
                      // In import mode, table 0 holds a summary or a status message, table 1 the
                      // missing clients and table 2 the missing products. In delete mode only the
                      // message in the first cell of table 0 is shown.
                      if (delete == "N")
                      {
                          if (ds.Tables.Count > 0)
                          {
                              if (ds.Tables[0].Rows.Count > 0)
                              {
                                  // A first cell containing LOCKED, EXPIRED or ERROR, in any case,
                                  // is treated as a status message and shown in an alert instead
                                  // of being bound to the summary grid.
                                  if (ds.Tables[0].Rows[0][0].ToString().ToUpper().Contains("LOCKED") || ds.Tables[0].Rows[0][0].ToString().ToUpper().Contains("EXPIRED") || ds.Tables[0].Rows[0][0].ToString().ToUpper().Contains("ERROR"))
                                  {
                                      // JavaScriptStringEncode escapes quotes and line breaks in
                                      // the message so it stays inside the alert's string literal.
                                      Page.ClientScript.RegisterStartupScript(GetType(), "JScript14", "<script language='javascript'>alert('" + HttpUtility.JavaScriptStringEncode(ds.Tables[0].Rows[0][0].ToString()) + "');</script>");
                                  }
                                  else
                                  {
                                      GvImportSummary.DataSource = ds.Tables[0];
                                      GvImportSummary.DataBind();
                                      // Each script has its own key, because RegisterStartupScript
                                      // drops a second script with the same type and key, so a
                                      // shared key would leave a grid hidden.
                                      Page.ClientScript.RegisterStartupScript(GetType(), "JScript15", "<script language='javascript'>HideShowGrid('0');</script>");
                                  }
                              }
                              // Tables 1 and 2 are bound whatever table 0 held, so missing clients
                              // or products are shown even alongside a status alert.
                              if (ds.Tables[1].Rows.Count > 0)
                              {
                                  GvMissingClients.DataSource = ds.Tables[1];
                                  GvMissingClients.DataBind();
                                  Page.ClientScript.RegisterStartupScript(GetType(), "JScript16", "<script language='javascript'>HideShowGrid('1');</script>");
                              }
                              if (ds.Tables[2].Rows.Count > 0)
                              {
                                  GvMissingProducts.DataSource = ds.Tables[2];
                                  GvMissingProducts.DataBind();
                                  Page.ClientScript.RegisterStartupScript(GetType(), "JScript17", "<script language='javascript'>HideShowGrid('2');</script>");
                              }

                          }
                      }
                      else
                      {
                          if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                          {
                              Page.ClientScript.RegisterStartupScript(GetType(), "JScript18", "<script language='javascript'>alert('" + HttpUtility.JavaScriptStringEncode(ds.Tables[0].Rows[0][0].ToString()) + "');</script>");
                          }
                      }
                  }

              }

          }
          catch (Exception)
          {
              Page.ClientScript.RegisterStartupScript(GetType(), "JScript19", "<script language='javascript'>alert('ERROR: the file could not be imported.');</script>");
          }
          finally
          {
              if (File.Exists(UploadPath))
              {
                  File.Delete(UploadPath);
              }
              if (File.Exists(targetPath))
              {

                  File.Delete(targetPath);
              }
          }

      }

      #endregion
}
