/*
 * Sends Billprint.pdf from the Documents/TempPdfLocation folder, one level above the page, as the
 * response with a PDF content type and length. When the file is missing, the page renders
 * normally.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.IO;
public partial class management_billprintpopup : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string slipprint = "";
        slipprint = HttpContext.Current.Server.MapPath("..\\Documents\\TempPdfLocation\\");

        string DD = slipprint + "Billprint.pdf";
 
            FileInfo oDfile = new FileInfo(DD);
            if (oDfile.Exists)
            {
                Response.ClearContent();
                Response.AddHeader("Content-Length", oDfile.Length.ToString());
                Response.ContentType = "application/pdf";
                Response.TransmitFile(oDfile.FullName);
                // Response.End stops the page here so no markup is added after the PDF bytes.
                Response.End();
            }
    }
}
