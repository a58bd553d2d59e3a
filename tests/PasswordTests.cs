using System.Collections.Generic;
using System.Threading.Tasks;
using PuppeteerSharp;
using Xunit;

public class PasswordTests
{
    const string Page = "src/ChangeOtherUserPassword.aspx";

    // In headless Chromium, as a person would: picks user A from the list and saves, then types
    // user B's login id without picking it and saves again: A keeps the first new password.
    [Fact]
    public async Task A_user_picked_from_the_list_gets_the_new_password_and_a_typed_one_not_picked_gets_none()
    {
        await using var browser = await Puppeteer.LaunchAsync(new LaunchOptions { ExecutablePath = "/usr/bin/chromium", Headless = true,
            Args = new[] { "--no-sandbox", "--disable-gpu", "--no-first-run", "--disable-background-networking", "--disable-component-update", "--disable-sync" } });
        var page = await browser.NewPageAsync();
        var alerts = new List<string>();
        page.Dialog += async (_, e) => { alerts.Add(e.Dialog.Message); await e.Dialog.Accept(); };
        await page.GoToAsync(Site.Root + "stubs/SignIn.aspx?ReturnUrl=" + System.Uri.EscapeDataString("/" + Page));
        await page.TypeAsync("#txtLogin", "admin");
        await page.TypeAsync("#txtPassword", "admin");
        await Task.WhenAll(page.WaitForNavigationAsync(), page.ClickAsync("#btnSignIn"));
        // Clicks the element itself: the lists of earlier keystrokes' answers may lie over it.
        async Task Click(string selector) => await (await page.WaitForSelectorAsync(selector)).EvaluateFunctionAsync("e => e.click()");
        async Task Save(string typed, string pick, string password)
        {
            await page.ClickAsync("#txtLoginUser", new PuppeteerSharp.Input.ClickOptions { Count = 3 });
            await page.TypeAsync("#txtLoginUser", typed);
            if (pick != null) await Click("#txtLoginUser_list ::-p-text(" + pick + ")");
            await page.TypeAsync("#TxtNewPassword", password);
            await page.TypeAsync("#TxtConfirmPassword", password);
            await Task.WhenAll(page.WaitForNavigationAsync(), Click("#BtnSave"));
        }
        await Save("pwus", "pwuser / Password User", "fresh");
        Assert.Equal("pwuser / Password User", await page.EvaluateExpressionAsync<string>("document.getElementById('txtLoginUser').value"));
        Assert.Equal("300", await page.EvaluateExpressionAsync<string>("document.getElementById('txtLoginUser_hidden').value"));
        await Save("pwother", null, "second");
        Assert.Equal(new[] { "Changed Successfully !!", "Changed Successfully !!" }, alerts);

        Assert.Contains("Wrong login id or password.", new Site().SignIn("pwuser", "old", Page));
        Assert.Contains("Wrong login id or password.", new Site().SignIn("pwuser", "second", Page));
        Assert.Contains("Wrong login id or password.", new Site().SignIn("pwother", "second", Page));
        var user = new Site();
        user.SignIn("pwuser", "fresh", Page);
        Assert.EndsWith(Page, user.Url);
        Assert.DoesNotContain("SignOff();", user.Html);
    }

    // The page's right is checked again on saving: a save posted after the session has ended, or
    // by a user whose group has no right to the page, changes no password.
    [Fact]
    public void Saving_signed_out_or_without_the_pages_right_changes_no_password()
    {
        var site = new Site();
        site.SignIn("norights", "none", Page);
        var signedOut = new Site { Url = site.Url, Html = site.Html };
        var save = new Dictionary<string, string> { ["txtLoginUser_hidden"] = "301", ["TxtNewPassword"] = "taken", ["TxtConfirmPassword"] = "taken", ["BtnSave"] = "Save" };
        site.PostBack("", save);
        Assert.Equal(System.Net.HttpStatusCode.Forbidden, site.Response.StatusCode);
        signedOut.PostBack("", save);
        Assert.Contains("stubs/SignIn.aspx?ReturnUrl=", signedOut.Url);
        Assert.Empty(Site.Query("select 1 from tbl_master_user where user_password = 'taken'"));
    }

    [Fact]
    public void Opening_the_page_signed_out_signs_off_to_the_sign_in_page()
    {
        var site = new Site();
        Assert.Contains("<script>SignOff();</script>", site.Get(Page));
        Assert.Contains("stubs/SignIn.aspx?ReturnUrl=", site.Get("js/common.js"));
    }
}
