using Xunit;

public class PasswordTests
{
    const string Page = "src/ChangeOtherUserPassword.aspx";

    [Fact]
    public void A_user_picked_from_the_list_gets_the_new_password()
    {
        var admin = new Site();
        admin.SignIn("admin", "admin", Page);
        string pick = admin.Get("src/List.ashx?type=user&q=pwus").Trim();
        Assert.Equal("300|pwuser / Password User", pick);
        admin.Get(Page);
        admin.PostBack("", new() { ["txtLoginUser"] = "pwuser / Password User", ["txtLoginUser_hidden"] = "300",
            ["TxtNewPassword"] = "fresh", ["TxtConfirmPassword"] = "fresh", ["BtnSave"] = "Save" });
        Assert.Contains("alert('Changed Successfully !!')", admin.Html);

        Assert.Contains("Wrong login id or password.", new Site().SignIn("pwuser", "old", Page));
        var user = new Site();
        user.SignIn("pwuser", "fresh", Page);
        Assert.EndsWith(Page, user.Url);
        Assert.DoesNotContain("SignOff();", user.Html);
    }

    [Fact]
    public void Opening_the_page_signed_out_signs_off_to_the_sign_in_page()
    {
        var site = new Site();
        Assert.Contains("<script>SignOff();</script>", site.Get(Page));
        Assert.Contains("stubs/SignIn.aspx?ReturnUrl=", site.Get("js/common.js"));
    }
}
