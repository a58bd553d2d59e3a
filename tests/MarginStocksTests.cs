/*
 * Tests the margin stock register as seen by the margin user: what one client's page shows, paging
 * between clients, the Excel export, narrowing through list callbacks and recording sent mails.
 * Show signs in and posts the date and Show button on top of the caller's choices, and All checks
 * four of the sections. Callbacks answer with text rather than a page, so the tests put the
 * earlier page back into Html before the next postback. Each Site is its own session, which lets
 * tests check what does or does not carry over between visits.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using Xunit;

public class MarginStocksTests
{
    const string Page = "src/MarginStocksIORegister.aspx";
    /// <summary>
    /// The NET label as the page writes it; the value follows directly after it.
    /// </summary>
    const string Net = "<b>NET: </b>&nbsp;&nbsp;&nbsp;";

    // Signs in as the margin user and shows the register of 15 Jun 2026 with the given choices.
    static Site Show(Dictionary<string, string> fields)
    {
        var site = new Site();
        site.SignIn("margin", "margin", Page);
        fields["dtFor"] = "15-06-2026";
        fields["btn_show"] = "Show";
        site.PostBack("", fields);
        return site;
    }

    /// <summary>
    /// Turns on four sections; chkpur is left off.
    /// </summary>
    static Dictionary<string, string> All() => new() { ["chksale"] = "on", ["chkdp"] = "on", ["chkledgerbaln"] = "on", ["chkcashmargin"] = "on" };

    [Fact]
    public void Register_shows_the_first_clients_collateral_and_net_or_per_account()
    {
        var site = Show(All());
        // Only the first of the two clients is shown, with its section totals and net.
        foreach (var text in new[] { "Anil Kapoor", "7,920.00", "2,004.00", "-2,970.00", "2,469.12", "-4,000.00", "2,500.00", Net + "7,923.12", "1 of 2 Record.", "Display('15 Jun 2026');" })
            Assert.Contains(text, site.Html);
        Assert.DoesNotContain("Bina Das", site.Html);
        // Report type 3 groups rows under the bold account name. In this view the NET label is
        // followed by cells rather than by &nbsp;, hence the Replace.
        site = Show(new() { ["ddlreporttype"] = "3" });
        Assert.Contains("<b>MRG-POOL</b>", site.Html);
        Assert.Contains(Net.Replace("&nbsp;", "") + "</td><td align=\"right\">1,080</td><td>&nbsp;</td><td>&nbsp;</td><td align=\"right\">20,265.60</td>", site.Html);
    }

    // Another user's register, shown in between, leaves this user's pages as they were; a page
    // asked for after the session has ended goes to the sign-in page.
    [Fact]
    public void Next_and_last_page_to_the_other_client()
    {
        var site = Show(All());
        // A second session's register is shown and discarded, so any state it shares with the
        // first would show up on the next page.
        Show(new() { ["ddlreporttype"] = "3" });
        // Same page but a new cookie container, so there is no session.
        var signedOut = new Site { Url = site.Url, Html = site.Html };
        signedOut.PostBack("ASPxNext");
        Assert.Contains("stubs/SignIn.aspx?ReturnUrl=", signedOut.Url);
        site.PostBack("ASPxNext");
        Assert.Contains("Bina Das", site.Html);
        Assert.Contains(Net + "13,297.20", site.Html);
        Assert.Contains("2 of 2 Record.", site.Html);
        // Going first and then last must land back on page 2 of 2.
        site.PostBack("ASPxFirst");
        site.PostBack("ASPxLast");
        Assert.Contains("2 of 2 Record.", site.Html);
    }

    // Anil: stock, a pending sale, NSDL holdings; Bina: stock, a pending purchase, CDSL holdings.
    [Fact]
    public void Excel_export_downloads_the_clients_rows_with_the_screens_totals_and_net()
    {
        var fields = All();
        // Adds the pending-purchase section so that both clients' rows are present.
        fields["chkpur"] = "on";
        var site = Show(fields);
        string screen = site.Html;
        // Both pages' HTML is gathered so the screen totals of both clients can be compared with
        // the export.
        site.PostBack("ASPxNext");
        screen += site.Html;
        site.PostBack("ddlExport", new() { ["ddlExport"] = "E" });
        Assert.Equal("application/vnd.ms-excel", site.Response.Content.Headers.ContentType.MediaType);
        // The strings are searched for in the raw file bytes.
        string text = Encoding.Latin1.GetString(site.Bytes);
        foreach (var cell in new[] { "Collateral Report[Client Wise] 15 Jun 2026", "Anil Kapoor", "7,920.00", "Bina Das", "12,345.60", "End Of Report" })
            Assert.Contains(cell, text);
        var sheet = new HSSFWorkbook(new MemoryStream(site.Bytes)).GetSheetAt(0);
        // Keeps rows whose first cell reads Total or NET and reads their last cell. LastCellNum is
        // one past the last index, hence the -1, and the ?. skip rows or cells that are missing.
        var totals = Enumerable.Range(0, sheet.LastRowNum + 1).Select(sheet.GetRow).Where(r => r?.GetCell(0)?.StringCellValue is "Total" or "NET")
            .Select(r => r.GetCell(0).StringCellValue + ": " + r.GetCell(r.LastCellNum - 1).StringCellValue);
        Assert.Equal("Total: 9,924.00|Total: -2,970.00|Total: 2,469.12|NET: 7,923.12|Total: 12,345.60|Total: 2,004.00|Total: 801.60|NET: 15,301.20", string.Join("|", totals));
        // The labels and values taken from the screen, in page order, must equal the export's.
        var shown = Regex.Matches(screen, "<b>(Total|NET): </b>&nbsp;&nbsp;&nbsp;([^<]*)").Select(m => m.Groups[1].Value + ": " + m.Groups[2].Value);
        Assert.Equal(string.Join("|", shown), string.Join("|", totals));
    }

    [Fact]
    public void A_show_or_a_new_visit_does_not_carry_over_the_clients_or_mail_recipients_of_an_earlier_one()
    {
        int Officer() => Site.Query("select count(*) from tbl_trans_outMail where om_contactId = 'EMM0000901'").Select(r => System.Convert.ToInt32(r[0])).Single();
        // A callback's answer is not a page, so Html is restored for the next PostBack to find the
        // form.
        void Pick(Site site, string choice)
        {
            string page = site.Html;
            site.PostBack("", new() { ["__CALLBACKID"] = "__Page", ["__CALLBACKPARAM"] = choice });
            site.Html = page;
        }
        var site = Show(new());
        Assert.Contains("1 of 2 Record.", site.Html);
        Pick(site, "Group~901;Margin group");
        // With the group picked and its radio selected, the register narrows to the one client in
        // that group.
        site.PostBack("", new() { ["dtFor"] = "15-06-2026", ["ddlGroup"] = "1", ["gr"] = "rdddlgrouptypeSelected", ["btn_show"] = "Show" });
        Assert.Contains("1 of 1 Record.", site.Html);
        Assert.Contains("Bina Das", site.Html);

        int officer = Officer();
        // Sending with rbClientUser after picking the officer records one mail for that officer.
        Pick(site, "EM~EMM0000901;Margin Officer");
        site.PostBack("", new() { ["mail"] = "rbClientUser", ["Button1"] = "Send mail" });
        Assert.Equal(officer + 1, Officer());
        // A new visit sending the same way must not reach the officer picked in the earlier
        // session.
        Show(new()).PostBack("", new() { ["mail"] = "rbClientUser", ["Button1"] = "Send mail" });
        Assert.Equal(officer + 1, Officer());
    }

    [Fact]
    public void Mail_is_recorded_for_a_client_with_an_address_and_refused_for_one_without()
    {
        int Mails(string client) => Site.Query("select count(*) from tbl_trans_outMail where om_contactId = '" + client + "'").Select(r => System.Convert.ToInt32(r[0])).Single();
        int anil = Mails("CLM0000901"), bina = Mails("CLM0000902");
        var site = Show(new());
        // Sending with no choices records a mail for the client with an address and none for the
        // client without. The page calls MailsendT for one and MailsendF for the other.
        site.PostBack("", new() { ["Button1"] = "Send mail" });
        Assert.Equal(anil + 1, Mails("CLM0000901"));
        Assert.Equal(bina, Mails("CLM0000902"));
        Assert.Contains("Display('15 Jun 2026');MailsendT();", site.Html);
        Assert.Contains("MailsendF();", site.Html);
        // The newest mail row for the first client must be addressed to that client's address.
        Assert.Equal("anil@example.com", Site.Query("select om_to from tbl_trans_outMail where om_contactId = 'CLM0000901'").Last()[0]);
    }

    [Fact]
    public void Clients_and_scrips_chosen_through_the_lists_narrow_the_register()
    {
        var site = new Site();
        site.SignIn("margin", "margin", Page);
        string page = site.Html;
        // The callback echoes the client id quoted and the scrip id unquoted. Html is restored
        // after each.
        Assert.Equal("0|Clients~'CLM0000902';Bina Das", site.PostBack("", new() { ["__CALLBACKID"] = "__Page", ["__CALLBACKPARAM"] = "Clients~CLM0000902;Bina Das" }));
        site.Html = page;
        Assert.Equal("0|Scrips~903;GAMMA", site.PostBack("", new() { ["__CALLBACKID"] = "__Page", ["__CALLBACKPARAM"] = "Scrips~903;GAMMA" }));
        site.Html = page;
        // The client and scrip radios use the picked lists, so one record remains and the other
        // scrip is absent.
        site.PostBack("", new() { ["dtFor"] = "15-06-2026", ["cl"] = "rdbClientSelected", ["sc"] = "rdScripSelected", ["chkdp"] = "on", ["btn_show"] = "Show" });
        Assert.Contains("1 of 1 Record.", site.Html);
        Assert.Contains(Net + "12,345.60", site.Html);
        Assert.DoesNotContain("BETA", site.Html);
    }
}
