/*
 * Checks two plain pages: ViewFile answers with a redirect to a path or with an alert, and
 * billprintpopup streams a PDF from a folder on disk.
 */
using System.IO;
using Xunit;

public class PlainPagesTests
{
    [Fact]
    public void ViewFile_redirects_to_the_file_after_the_tilde_or_alerts_when_empty()
    {
        // Redirects are not followed, so the Location header can be read.
        var site = new Site(followRedirects: false);
        // The text after ~ in id, or val as given, becomes a path from the root.
        site.Get("src/ViewFile.aspx?id=a~docs/x.pdf");
        Assert.Equal("/docs/x.pdf", site.Response.Headers.Location.ToString());
        site.Get("src/ViewFile.aspx?val=p");
        Assert.Equal("/p", site.Response.Headers.Location.ToString());
        Assert.Contains("alert('No Image !')", site.Get("src/ViewFile.aspx?id="));
    }

    [Fact]
    public void Billprintpopup_streams_the_bill_pdf()
    {
        var folder = Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "../../../../Documents/TempPdfLocation");
        Directory.CreateDirectory(folder);
        var pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 bill");
        File.WriteAllBytes(Path.Combine(folder, "Billprint.pdf"), pdf);
        var site = new Site();
        site.Get("src/billprintpopup.aspx");
        Assert.Equal("application/pdf", site.Response.Content.Headers.ContentType.MediaType);
        Assert.Equal(pdf, site.Bytes);
        File.Delete(Path.Combine(folder, "Billprint.pdf"));
        // Once the file is removed, the page no longer answers with a PDF.
        Assert.DoesNotContain("%PDF", site.Get("src/billprintpopup.aspx"));
    }
}
