/*
 * Uploads CSV files through the import pages as a multipart form and checks the alert each page
 * writes, the grids it renders, the rows it stores and the files it leaves on disk. Upload signs
 * in and posts the file in one step, with content able to replace the file's bytes. Grid reads a
 * grid's text out of the answer. The data folder is found from the test assembly's output folder,
 * three levels up.
 */
using System.IO;
using System.Linq;
using AngleSharp.Html.Parser;
using Xunit;

public class ImportTests
{
    const string Trades = "src/Frm_OCBCTRADES.aspx", Ack = "src/eInvoiceAck.aspx";
    /// <summary>
    /// Resolved from the assembly location so the path does not depend on the working directory.
    /// </summary>
    static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "../../../data/");

    // Signs in, opens the page and uploads the file from tests/data (fileType: 0 OCBC, 1 Galaxy).
    static string Upload(string login, string password, string page, string file, string fileType = "0", byte[] content = null)
    {
        var site = new Site();
        site.SignIn(login, password, page);
        // Posts the file under OFDSelectFile with the file type and the Import button. Giving
        // files switches PostBack to multipart.
        return site.PostBack("", new() { ["ComboChooseFile"] = fileType, ["BtnSave"] = "Import" }, "",
            new() { ["OFDSelectFile"] = (file, content ?? File.ReadAllBytes(Data + file)) });
    }

    /// <summary>
    /// If the grid is missing, GetElementById returns null and the test fails on TextContent.
    /// </summary>
    static string Grid(string html, string id) => new HtmlParser().ParseDocument(html).GetElementById(id).TextContent;

    [Fact]
    public void An_OCBC_upload_answers_EXPIRED_as_the_licence_is_refused()
    {
        // The refusal must leave neither stored trades nor a copy in the import folder.
        Assert.Contains("alert('EXPIRED: the licence expired on 01 Jan 1900')", Upload("admin", "admin", Trades, "imp_ocbc.csv"));
        Assert.Empty(Site.Query("select 1 from Trans_ExchangeTrades where ExchangeTrades_FileName = 'imp_ocbc.csv'"));
        Assert.False(File.Exists("/tmp/crm-sqlupload/imp_ocbc.csv"));
    }

    [Fact]
    public void An_OCBC_trade_dated_on_or_before_the_lock_date_answers_LOCKED()
    {
        Assert.Contains("alert('LOCKED: trades up to 01 Jan 1900 are locked')", Upload("admin", "admin", Trades, "imp_ocbc_locked.csv"));
    }

    [Fact]
    public void Galaxy_opening_trades_store_the_known_trades_and_list_the_unknown_client_and_scrip()
    {
        string html = Upload("admin", "admin", Trades, "imp_galaxy.csv", "1");
        // The page must call HideShowGrid for each of the three grids 0, 1 and 2.
        foreach (var n in new[] { "0", "1", "2" }) Assert.Contains("HideShowGrid('" + n + "')", html);
        // With spaces and newlines removed, the file name must be followed directly by 4 and 2.
        Assert.Contains("imp_galaxy.csv42", Grid(html, "GvImportSummary").Replace(" ", "").Replace("\n", ""));
        // Removing the header text must leave only the one unknown code.
        Assert.Equal("IMPC699", Grid(html, "GvMissingClients").Replace("ClientCode", "").Trim());
        Assert.Equal("IMPS699", Grid(html, "GvMissingProducts").Replace("ScripCode", "").Trim());
        // Only the two known client/scrip rows are stored. Cells are joined by spaces and rows by
        // |, sorted by client code.
        var rows = Site.Query("select ExchangeTrades_ClientCode, ExchangeTrades_ScripCode, ExchangeTrades_BuySell from Trans_ExchangeTrades " +
            "where ExchangeTrades_FileName = 'imp_galaxy.csv' and ExchangeTrades_Source = 'GALAXY' and ExchangeTrades_SegmentID = '1' order by 1");
        Assert.Equal("IMPC601 IMPS601 B|IMPC602 IMPS602 S", string.Join("|", rows.Select(r => string.Join(" ", r))));
    }

    [Fact]
    public void The_debug_dump_shows_the_call_without_the_unfilled_parameters()
    {
        string dir = Path.Combine(Data, "../../ExportFiles/ServerDebugging");
        // Snapshot taken before the upload so Except picks out only the new dump. Single fails if
        // there is none, or more than one.
        var before = Directory.GetFiles(dir);
        Upload("impdebug", "imp", Trades, "imp_galaxy.csv", "1");
        string dump = Directory.GetFiles(dir, "Import_OpeningTrades_Galaxy*.txt").Except(before).Single();
        // The expected command has only the filled parameters. The dump is deleted afterwards so
        // later runs start clean.
        Assert.Equal("EXEC Import_OpeningTrades_Galaxy @FilePath='/tmp/crm-sqlupload/imp_galaxy.csv', @CompanyID='COR0000001', @SegmentID='600', @ModifyUser='600'",
            File.ReadAllText(dump));
        File.Delete(dump);
    }

    [Fact]
    public void EInvoice_acknowledgements_update_the_known_invoices_and_list_the_unknown_one()
    {
        string html = Upload("admin", "admin", Ack, "imp_einvoice_ack.csv");
        // Two of the three acknowledgements match invoices, and the unknown number is listed in
        // the grid.
        Assert.Contains("alert('2 invoice acknowledgements imported')", html);
        Assert.Contains("HideShowGrid('1')", html);
        Assert.Contains("IMPINV699", Grid(html, "GvMissingProducts"));
        var rows = Site.Query("select Invoices_Number, Invoices_IRN, Invoices_AckNo, Invoices_AckDate from Trans_Invoices where Invoices_Number like 'IMPINV6%' order by 1");
        Assert.Equal("IMPINV601 irn601abc 112610000601 2026-05-05 10:15:00|IMPINV602 irn602abc 112610000602 2026-05-05 10:16:00",
            string.Join("|", rows.Select(r => string.Join(" ", r))));
    }

    // A file that is not a CSV, or none at all, is refused with a message before anything is saved.
    [Fact]
    public void Both_imports_refuse_a_file_that_is_not_a_csv_or_no_file()
    {
        foreach (var page in new[] { Trades, Ack })
        {
            // A .txt name with the single byte 65 must be refused.
            Assert.Contains("alert('Choose a CSV file.')", Upload("admin", "admin", page, "imp_notes.txt", "0", new byte[] { 65 }));
            var site = new Site();
            site.SignIn("admin", "admin", page);
            // With no files argument, the form is posted url-encoded with no file part at all.
            Assert.Contains("alert('Choose a CSV file.')", site.PostBack("", new() { ["BtnSave"] = "Import" }));
        }
    }

    [Fact]
    public void A_short_line_or_an_unparsed_AckDate_changes_no_invoice_answers_ERROR_and_leaves_no_copy()
    {
        // Each bad file must update no invoice and leave no copy in either the upload folder or
        // the import folder.
        foreach (var file in new[] { "imp_einvoice_ack_short.csv", "imp_einvoice_ack_baddate.csv" })
        {
            Assert.Contains("alert('ERROR: the file " + file + " could not be read')", Upload("admin", "admin", Ack, file));
            Assert.Empty(Site.Query("select 1 from Trans_Invoices where Invoices_IRN like 'irnBAD%'"));
            Assert.False(File.Exists(Path.Combine(Data, "../../ExportFiles/Upload", file)));
            Assert.False(File.Exists("/tmp/crm-sqlupload/" + file));
        }
    }
}
