/*
 * Tests the subbrokerage popup and the client Groups tab through Site. The popup test posts OK or
 * Cancel with different client choices and reads the FillValues call written into the answer. Open
 * signs in, finds the client's row on the client list and posts that row's grid command. Row then
 * finds a group type's row index so that its checkbox and drop-down can be named. Groups reads the
 * saved assignments back from the database as one sorted string.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class GroupsTests
{
    /// <summary>
    /// Back is the shared middle of every FillValues call: the client id, the client name and the
    /// Addurl from Popup.
    /// </summary>
    const string Popup = "src/Subbrkgsetup2.aspx?clientid=CLN5000011&clientname=Subbrk%20Client%20One&Addurl=Subbrkgsetup.aspx";
    const string Back = "','CLN5000011','Subbrk Client One','Subbrkgsetup.aspx','";

    [Fact]
    public void Subbrokerage_popup_hands_back_the_newest_setup_of_this_or_another_client_or_0()
    {
        var site = new Site();
        site.SignIn("admin", "admin", Popup);
        // The list handler answers a search with id|name.
        Assert.Equal("CLN5000012|Subbrk Client Two", site.Get("src/List.ashx?type=SubBrokerageName&q=Client%20Two&extra=ALL").Trim());
        site.Get(Popup);
        // OK with no other client chosen returns this client's setup 501, marked sameclient.
        site.PostBack("", new() { ["btnOk"] = "OK" });
        Assert.Contains("FillValues('501" + Back + "sameclient');", site.Html);
        site.Get(Popup);
        // radDeft with another client's id in the hidden field returns that client's setup 502,
        // marked otherclient.
        site.PostBack("", new() { ["from"] = "radDeft", ["txtGroupName_hidden"] = "CLN5000012", ["btnOk"] = "OK" });
        Assert.Contains("FillValues('502" + Back + "otherclient');", site.Html);
        site.Get(Popup);
        // A chosen client with no setup gets no FillValues call at all.
        site.PostBack("", new() { ["from"] = "radDeft", ["txtGroupName_hidden"] = "CLN5000013", ["btnOk"] = "OK" });
        Assert.DoesNotContain("FillValues('", site.Html);
        site.Get(Popup);
        // Cancel returns 0 for the same client.
        site.PostBack("", new() { ["btnCancel"] = "Cancel" });
        Assert.Contains("FillValues('0" + Back + "sameclient');", site.Html);
    }

    // Signs in, picks the client on the start page and lands on its Groups tab.
    static Site Open(string client, string command)
    {
        var site = new Site();
        site.SignIn("admin", "admin", "src/NsdlClients.aspx");
        // Lazily matches from the client's name cell to the first command link after it.
        // Singleline lets the dot span newlines, and group 1 is the row index; for example,
        // Groups$3 gives 3.
        string row = Regex.Match(site.Html, client + "</td>.*?" + command + @"\$(\d+)", RegexOptions.Singleline).Groups[1].Value;
        // The grid command goes in the event argument, as in Groups$3.
        site.PostBack("ClientGrid", null, command + "$" + row);
        return site;
    }

    /// <summary>
    /// Takes n from an id ending in _lbl&lt;n&gt; whose text is the type; for example,
    /// _lbl2"&gt;GrpTestB&lt; gives 2. If nothing matches, it returns an empty string and the field
    /// names built from it match no control.
    /// </summary>
    static string Row(Site site, string type) => Regex.Match(site.Html, @"_lbl(\d+)"">" + type + "<").Groups[1].Value;

    /// <summary>
    /// Builds type=master pairs sorted and joined by commas, for example GrpTestA=500,GrpTestB=502.
    /// </summary>
    static string Groups(string contact) => string.Join(",", Site.Query(
        "select grp_groupType || '=' || grp_groupMaster from tbl_trans_group where grp_contactId = '" + contact + "' order by 1").Select(r => r[0]));

    [Fact]
    public void Start_page_opens_the_picked_clients_groups_tab_with_the_other_tabs_disabled_for_formtype()
    {
        var site = Open("Groups Client One", "Groups");
        Assert.EndsWith("src/frmNsdlClients_Groups.aspx", site.Url);
        Assert.Contains("Alpha first", site.Html);
        // Without formtype no control is disabled, while formtype=1 disables exactly seven.
        Assert.DoesNotContain("disabled", site.Html);
        site = Open("Groups Client Two", "GroupsOnly");
        Assert.EndsWith("src/frmNsdlClients_Groups.aspx?formtype=1", site.Url);
        Assert.Contains("Alpha second", site.Html);
        Assert.Equal(7, Regex.Matches(site.Html, @"disabled=""disabled""").Count);
    }

    [Fact]
    public void Add_and_save_assigns_the_checked_group_and_the_grid_shows_it()
    {
        var site = Open("Groups Client One", "Groups");
        Assert.DoesNotContain("Beta", site.Html);
        // Add must be posted first so that the rows with checkboxes appear; the save is a second
        // postback.
        site.PostBack("", new() { ["ASPxPageControl1$BtnAdd"] = "Add" });
        site.PostBack("", new() { ["ASPxPageControl1$chk" + Row(site, "GrpTestB")] = "on", ["ASPxPageControl1$BtnSave"] = "Save" });
        Assert.Contains("<td>GrpTestB</td><td>Beta</td>", site.Html);
        Assert.Equal("GrpTestA=500,GrpTestB=502", Groups("1CLN5000001"));
    }

    [Fact]
    public void Save_inserts_only_the_checked_types_not_yet_assigned_and_leaves_an_assigned_one_unchanged()
    {
        var site = Open("Groups Client Two", "Groups");
        site.PostBack("", new() { ["ASPxPageControl1$BtnAdd"] = "Add" });
        // GrpTestA already has 501 and is set to 500 here. The expected result keeps 501, while
        // the checked B and C are inserted.
        site.PostBack("", new() { ["ASPxPageControl1$ddl" + Row(site, "GrpTestA")] = "500",
            ["ASPxPageControl1$chk" + Row(site, "GrpTestB")] = "on", ["ASPxPageControl1$chk" + Row(site, "GrpTestC")] = "on",
            ["ASPxPageControl1$BtnSave"] = "Save" });
        Assert.Equal("GrpTestA=501,GrpTestB=502,GrpTestC=503", Groups("1CLN5000002"));
    }
}
