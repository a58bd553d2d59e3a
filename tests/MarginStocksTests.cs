using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

public class MarginStocksTests
{
    const string Page = "src/MarginStocksIORegister.aspx";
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

    static Dictionary<string, string> All() => new() { ["chksale"] = "on", ["chkdp"] = "on", ["chkledgerbaln"] = "on", ["chkcashmargin"] = "on" };

    [Fact]
    public void Register_shows_the_first_clients_collateral_and_net_or_per_account()
    {
        var site = Show(All());
        foreach (var text in new[] { "Anil Kapoor", "7,920.00", "2,004.00", "-2,970.00", "2,469.12", "-4,000.00", "2,500.00", Net + "7,923.12", "1 of 2 Record.", "Display('15 Jun 2026');" })
            Assert.Contains(text, site.Html);
        Assert.DoesNotContain("Bina Das", site.Html);
        site = Show(new() { ["ddlreporttype"] = "3" });
        Assert.Contains("<b>MRG-POOL</b>", site.Html);
        Assert.Contains(Net.Replace("&nbsp;", "") + "</td><td align=\"right\">1,080</td><td>&nbsp;</td><td>&nbsp;</td><td align=\"right\">20,265.60</td>", site.Html);
    }

    [Fact]
    public void Next_and_last_page_to_the_other_client()
    {
        var site = Show(All());
        site.PostBack("ASPxNext");
        Assert.Contains("Bina Das", site.Html);
        Assert.Contains(Net + "13,297.20", site.Html);
        Assert.Contains("2 of 2 Record.", site.Html);
        site.PostBack("ASPxFirst");
        site.PostBack("ASPxLast");
        Assert.Contains("2 of 2 Record.", site.Html);
    }

    [Fact]
    public void Excel_export_downloads_the_clients_rows()
    {
        var site = Show(All());
        site.PostBack("ddlExport", new() { ["ddlExport"] = "E" });
        Assert.Equal("application/vnd.ms-excel", site.Response.Content.Headers.ContentType.MediaType);
        string text = Encoding.Latin1.GetString(site.Bytes);
        foreach (var cell in new[] { "Collateral Report[Client Wise] 15 Jun 2026", "Anil Kapoor", "7,920.00", "Bina Das", "12,345.60", "End Of Report" })
            Assert.Contains(cell, text);
    }

    [Fact]
    public void Mail_is_recorded_for_a_client_with_an_address_and_refused_for_one_without()
    {
        int Mails(string client) => Site.Query("select count(*) from tbl_trans_outMail where om_contactId = '" + client + "'").Select(r => System.Convert.ToInt32(r[0])).Single();
        int anil = Mails("CLM0000901"), bina = Mails("CLM0000902");
        var site = Show(new());
        site.PostBack("", new() { ["Button1"] = "Send mail" });
        Assert.Equal(anil + 1, Mails("CLM0000901"));
        Assert.Equal(bina, Mails("CLM0000902"));
        Assert.Contains("Display('15 Jun 2026');MailsendT();", site.Html);
        Assert.Contains("MailsendF();", site.Html);
        Assert.Equal("anil@example.com", Site.Query("select om_to from tbl_trans_outMail where om_contactId = 'CLM0000901'").Last()[0]);
    }

    [Fact]
    public void Clients_and_scrips_chosen_through_the_lists_narrow_the_register()
    {
        var site = new Site();
        site.SignIn("margin", "margin", Page);
        string page = site.Html;
        Assert.Equal("0|Clients~'CLM0000902';Bina Das", site.PostBack("", new() { ["__CALLBACKID"] = "__Page", ["__CALLBACKPARAM"] = "Clients~CLM0000902;Bina Das" }));
        site.Html = page;
        Assert.Equal("0|Scrips~903;GAMMA", site.PostBack("", new() { ["__CALLBACKID"] = "__Page", ["__CALLBACKPARAM"] = "Scrips~903;GAMMA" }));
        site.Html = page;
        site.PostBack("", new() { ["dtFor"] = "15-06-2026", ["cl"] = "rdbClientSelected", ["sc"] = "rdScripSelected", ["chkdp"] = "on", ["btn_show"] = "Show" });
        Assert.Contains("1 of 1 Record.", site.Html);
        Assert.Contains(Net + "12,345.60", site.Html);
        Assert.DoesNotContain("BETA", site.Html);
    }
}
