/*
 * Signs in, opens the settlement page and posts back "Go" for cycle 801, then reads grid rows back
 * from the returned HTML and checks their figures, the page's fnAlert calls and the saved
 * Trans_ArbFinalSettlement rows. Every value change is a postback on the same Site, so each step
 * sees the state the last one left. Each test ends with action "2", which the first test shows
 * empties the cycle's saved rows, so no test leaves saved rows behind for the next.
 */
using System.Linq;
using AngleSharp.Html.Parser;
using Xunit;

// Data: tests/data/arb.sql (cycle 801: ARB001, ARB002, ARB003).
public class ArbSettlementTests
{
    static readonly string[] Fields = { "lblClientid", "lblGroupCode", "lblBfPl", "lblCurrenctPl", "lblNetPl", "lblSharedPl", "txtSettelPL", "lblCfPl", "lblFixedCost", "txtOtherAddj" };

    /// <summary>
    /// With no site it signs in and loads the page first. Action "1" generates cycle 801's grid,
    /// and "2" deletes what was saved for it (the first test asserts the table is then empty for
    /// that cycle).
    /// </summary>
    static Site Generate(Site site = null, string action = "1")
    {
        if (site == null)
        {
            site = new Site();
            site.SignIn("admin", "admin", "stubs/SignIn.aspx");
            site.Get("src/ArbFinalSettlementCom.aspx");
        }
        site.PostBack("", new() { ["DdlCycle"] = "801", ["dllGenerate"] = action, ["btnGenerate"] = "Go" });
        return site;
    }

    // The row's figures (row 0 = ctl02), space separated.
    static string Row(Site site, int row)
    {
        var doc = new HtmlParser().ParseDocument(site.Html);
        // Grid controls are named by row + 2 in two digits, so row 0 reads ctl02 and row 1 reads
        // ctl03. Inputs give their value attribute and labels their text. Numbers are reformatted
        // with "0.##", so "1000.00" becomes "1000" and "-45.50" becomes "-45.5"; anything else
        // passes through unchanged.
        return string.Join(" ", Fields.Select(f => doc.GetElementById($"GridFinalSettlement_ctl{row + 2:00}_{f}"))
            .Select(e => e.GetAttribute("value") ?? e.TextContent).Select(t => decimal.TryParse(t, out var d) ? d.ToString("0.##") : t));
    }

    static void Enter(Site site, int row, string field, string value)
    {
        string name = $"GridFinalSettlement$ctl{row + 2:00}${field}";
        // The control's own '$' name is the postback target, as when the box itself posts back,
        // e.g. GridFinalSettlement$ctl02$txtSettelPL for row 0.
        site.PostBack(name, new() { [name] = value });
    }

    static void Save(Site site) => site.PostBack("", new() { ["btnProcessing2"] = "Save" });

    [Fact]
    public void Generate_settle_save_and_delete_a_cycle()
    {
        var site = Generate();
        Assert.Contains(">01 May 2026 To 31 May 2026</option>", site.Html);
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 0 1000 50 0", Row(site, 0));
        Assert.Equal("ARB002 ARBG1 -45 300 255 30 0 225 0 0", Row(site, 1));
        Assert.Equal("ARB003 ARBG2 0 -200 -200 0 0 -200 25 0", Row(site, 2));
        Enter(site, 0, "txtSettelPL", "300");
        // Carry-forward is 1200 net − 200 shared − 300 settled = 700.
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 300 700 50 0", Row(site, 0));
        Assert.Contains("fnAlert('2','GridFinalSettlement_ctl03_txtSettelPL')", site.Html);
        Save(site);
        Assert.Contains("fnAlert('4','1')", site.Html);
        Assert.Equal(700.0, System.Convert.ToDouble(Site.Query("select AFS_CfPl from Trans_ArbFinalSettlement where AFS_CycleID=801 and AFS_ClientID='ARB001'").Single()[0]));
        Generate(site);
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 300 700 50 0", Row(site, 0));
        Generate(site, "2");
        Assert.Contains("fnAlert('5','1')", site.Html);
        Assert.Empty(Site.Query("select * from Trans_ArbFinalSettlement where AFS_CycleID=801"));
        Generate(site);
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 0 1000 50 0", Row(site, 0));
    }

    [Fact]
    public void Settled_amount_is_limited_to_the_amount_before_settlement()
    {
        var site = Generate();
        Enter(site, 0, "txtSettelPL", "900");
        Enter(site, 0, "txtSettelPL", "1000");
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 1000 0 50 0", Row(site, 0));
        // 1001 exceeds the 1000 left before settlement, so the page raises alert 3 for that box
        // and resets it to 0, putting carry-forward back to 1000; that is the value Save then
        // stores.
        Enter(site, 0, "txtSettelPL", "1001");
        Assert.Contains("fnAlert('3','GridFinalSettlement_ctl02_txtSettelPL')", site.Html);
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 0 1000 50 0", Row(site, 0));
        Save(site);
        Assert.Equal(1000.0, System.Convert.ToDouble(Site.Query("select AFS_CfPl from Trans_ArbFinalSettlement where AFS_CycleID=801 and AFS_ClientID='ARB001'").Single()[0]));
        Generate(site, "2");
    }

    [Fact]
    public void Other_adjustments_must_total_zero_to_save()
    {
        var site = Generate();
        Enter(site, 0, "txtOtherAddj", "100");
        // An adjustment of 100 raises carry-forward from 1000 to 1100.
        Assert.Equal("ARB001 ARBG1 200 1000 1200 200 0 1100 50 100", Row(site, 0));
        // The adjustments total 100 here, so Save raises alert 6. Row 1's box ends at −100,
        // bringing the total to zero so the second Save succeeds.
        Save(site);
        Assert.Contains("fnAlert('6','1')", site.Html);
        Enter(site, 1, "txtOtherAddj", "100");
        Enter(site, 1, "txtOtherAddj", "-100");
        Save(site);
        Assert.Contains("fnAlert('4','1')", site.Html);
        Assert.Equal(new[] { 100.0, -100.0, 0.0 }, Site.Query("select AFS_OtherAdjustment from Trans_ArbFinalSettlement where AFS_CycleID=801 order by AFS_ClientID").Select(r => System.Convert.ToDouble(r[0])));
        Generate(site, "2");
    }
}
