/*
 * Drives the depository pages over HTTP through Site and checks what they render, what they export
 * and what they change in the database. The first test reads the unallocated-accounts page for two
 * query strings and then exports it once per format. The other two tests cover the ISIN popup:
 * which ISINs a signed-in user sees, removing one through a grid postback, and what signed-out
 * users and users without the right get. Each Site has its own cookies, so each one is a separate
 * session.
 */
using System.Collections.Generic;
using System.Text;
using Xunit;

public class DepositoryTests
{
    [Fact]
    public void Cdsl_page_lists_the_unallocated_accounts_and_exports_them_in_four_forms()
    {
        var site = new Site();
        // value carries a from date, a to date and a group code, separated by commas. An empty dp
        // with ALL must list a different set of accounts than dp 12000400 with G1 does.
        string html = site.Get("src/cdsl_NotAllocaed.aspx?dp=&value=01/Apr/2026,31/Mar/2027,ALL");
        Assert.Contains("Dev Menon", html);
        Assert.DoesNotContain("Chitra Sen", html);
        html = site.Get("src/cdsl_NotAllocaed.aspx?dp=12000400&value=01/Apr/2026,31/Mar/2027,G1");
        Assert.Contains("Bala Iyer", html);
        Assert.Contains("Chitra Sen", html);
        foreach (var name in new[] { "Asha Rao", "Dev Menon", "Esha Shah" }) Assert.DoesNotContain(name, html);

        // Maps each cmbExport option to the media type and the leading characters expected at the
        // start of its body.
        var kinds = new Dictionary<string, (string Type, string Start)>
        {
            ["1"] = ("application/pdf", "%PDF"), ["2"] = ("application/vnd.ms-excel", "\u00d0\u00cf\u0011\u00e0"),
            ["3"] = ("application/rtf", "{\\rtf"), ["4"] = ("text/csv", "BOID"),
        };
        foreach (var (value, kind) in kinds)
        {
            // A fresh Site per export is needed because PostBack reads the form from Html. After
            // an export, Html holds the file rather than a page, so a second postback on the same
            // Site would find no form.
            var export = new Site();
            export.Get("src/cdsl_NotAllocaed.aspx?dp=12000400&value=01/Apr/2026,31/Mar/2027,G1");
            export.PostBack("cmbExport", new() { ["cmbExport"] = value });
            Assert.Equal(kind.Type, export.Response.Content.Headers.ContentType.MediaType);
            // Latin1 turns each byte into one char, so binary leading bytes can be compared as
            // text.
            string text = Encoding.Latin1.GetString(export.Bytes);
            Assert.StartsWith(kind.Start, text);
            // The client name is looked for in every export except option 1.
            if (value != "1") Assert.Contains("Chitra Sen", text);
        }
    }

    [Fact]
    public void Isin_popup_lists_the_groups_isins_of_the_users_depository_and_removes_one()
    {
        var cdsl = new Site();
        // A user of the other depository sees the ISIN of group 402 in the popup.
        Assert.Contains("INE400B01010", cdsl.SignIn("cdsluser", "cdsl", "src/ISINPopUp.aspx?id=402"));

        var nsdl = new Site();
        string html = nsdl.SignIn("admin", "admin", "src/ISINPopUp.aspx?id=401");
        Assert.Contains("Alpha Steel-ALPHA", html);
        Assert.Contains("INE400A01029", html);
        Assert.Contains("cpHeight", html);
        // The remove command appears in the page as RC|<row>|401. That argument is posted to
        // userGrid exactly as the grid would post it.
        html = nsdl.PostBack("userGrid", eventArgument: System.Text.RegularExpressions.Regex.Match(html, @"RC\|\d+\|401").Value);
        Assert.DoesNotContain("INE400A01011", html);
        Assert.Contains("INE400A01029", html);
        // The removal must also delete the exemption row 401 from the database, not just hide it.
        Assert.Empty(Site.Query("select * from Config_DPExemptISIN where DPExemptISIN_ID = 401"));
    }

    [Fact]
    public void Isin_popup_sends_the_signed_out_to_sign_in_and_refuses_a_group_without_the_right()
    {
        var site = new Site();
        // Signed out, the request is redirected to the sign-in page with a ReturnUrl. A user whose
        // group lacks the right gets 403 and none of the ISINs.
        site.Get("src/ISINPopUp.aspx?id=401");
        Assert.Contains("stubs/SignIn.aspx?ReturnUrl=", site.Url);
        site.SignIn("norights", "none", "src/ISINPopUp.aspx?id=401");
        Assert.Equal(System.Net.HttpStatusCode.Forbidden, site.Response.StatusCode);
        Assert.DoesNotContain("INE400A01011", site.Html);
    }
}
