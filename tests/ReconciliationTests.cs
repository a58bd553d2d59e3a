/*
 * Tests the reconciliation page against a CSV copied into the import folder. It checks the rows
 * the grids list and the filter row, and that a callback without a session goes to sign-in. Rows
 * reads a grid's data rows as |-joined cells.
 */
using System.IO;
using System.Linq;
using AngleSharp.Html.Parser;
using Xunit;

public class ReconciliationTests
{
    // The page reads the file of that name in the import folder (SaveCSVsql), where an upload puts it.
    static readonly string File = "/tmp/crm-sqlupload/recon.csv";
    /// <summary>
    /// The file path is escaped into FilePathN. dpId is fixed and benId is left empty.
    /// </summary>
    static string Page(string file) => "src/Transaction_Reconciliation_CM.aspx?FilePathN=" + System.Uri.EscapeDataString(file) + "&dpId=IN700001&benId=&version=1";

    /// <summary>
    /// Runs once before any test, overwriting any earlier copy.
    /// </summary>
    static ReconciliationTests() =>
        System.IO.File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "../../../data/recon.csv"), File, true);

    // The grid's data rows, cells joined by '|'.
    static string[] Rows(string html, string grid) =>
        new HtmlParser().ParseDocument(html).QuerySelectorAll("#" + grid + " tr").Skip(1)
            .Where(tr => tr.QuerySelector("input") == null && !tr.TextContent.Contains("No data to display"))
            .Select(tr => string.Join("|", tr.QuerySelectorAll("td").Select(td => td.TextContent.Trim()))).ToArray();

    [Fact]
    public void The_file_of_a_dp_shows_its_unknown_accounts_unknown_isins_and_all_its_rows()
    {
        var site = new Site();
        site.SignIn("admin", "admin", Page(File));
        // The page shows the path followed directly by IN7000011.
        Assert.Contains(File + "IN7000011", site.Html);
        Assert.Equal(new[] { "IN700001|79999999|INE700A01029|10|02-04-2026|CR" }, Rows(site.Html, "gridCustomer"));
        Assert.Equal(new[] { "IN700001|70000002|INE799Z01019|5|03-04-2026|CR" }, Rows(site.Html, "gridProduct"));
        var all = Rows(site.Html, "gridFile");
        Assert.Equal(5, all.Length);
        Assert.All(all, r => Assert.StartsWith("IN700001|", r));

        // A path in another folder names the import folder's file of that name.
        Directory.CreateDirectory("/tmp/recon-elsewhere");
        // This one-row file elsewhere must not be read. The page still shows the five rows of the
        // import folder's file.
        System.IO.File.WriteAllText("/tmp/recon-elsewhere/recon.csv", "DPID,BenAccountID,ISIN,Quantity,TransactionDate,TransactionType\nIN700001,70000001,INE700A01011,1,01-04-2026,CR\n");
        site.Get(Page("/tmp/recon-elsewhere/recon.csv"));
        Assert.Equal(all, Rows(site.Html, "gridFile"));
    }

    [Fact]
    public void A_grid_shows_its_filter_row_on_s_filters_by_it_and_clears_it_on_All()
    {
        var site = new Site();
        site.SignIn("admin", "admin", Page(File));
        Assert.DoesNotContain("gridFile$f$BenAccountID", site.Html);
        // The s callback adds the filter row's inputs.
        site.PostBack("gridFile", null, "CB|file~s");
        Assert.Contains("name=\"gridFile$f$BenAccountID\"", site.Html);
        // FR filters on the typed account, leaving two rows, and the customer grid keeps its one
        // row.
        site.PostBack("gridFile", new() { ["gridFile$f$BenAccountID"] = "70000002" }, "FR");
        Assert.Equal(2, Rows(site.Html, "gridFile").Length);
        Assert.Single(Rows(site.Html, "gridCustomer"));
        // All clears the filter and all five rows come back.
        site.PostBack("gridFile", null, "CB|file~All");
        Assert.Equal(5, Rows(site.Html, "gridFile").Length);

        // A callback after the session has ended goes to the sign-in page, which comes back here.
        var signedOut = new Site { Url = site.Url, Html = site.Html };
        // The copied page has no cookies, so the callback is redirected to sign-in.
        signedOut.PostBack("gridFile", null, "CB|file~All");
        Assert.Contains("stubs/SignIn.aspx?ReturnUrl=", signedOut.Url);
    }
}
