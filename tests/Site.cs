// Drives the started site over HTTP as a browser would: keeps the cookies (the session), reads
// the page's form and posts it back with its own __VIEWSTATE / __EVENTVALIDATION.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using AngleSharp.Html.Parser;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Site
{
    public const string Root = "http://127.0.0.1:8080/";
    readonly HttpClient http;
    public string Url;
    public string Html;
    public HttpResponseMessage Response;

    public Site(bool followRedirects = true)
    {
        http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = followRedirects });
    }

    public string Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, Root + path));

    public byte[] Bytes => Response.Content.ReadAsByteArrayAsync().Result;

    string Send(HttpRequestMessage request)
    {
        Response = http.Send(request);
        Url = Response.RequestMessage.RequestUri.ToString();
        Html = Response.Content.ReadAsStringAsync().Result;
        return Html;
    }

    // Posts the current page's form back: every field as the browser would send it, then the
    // given values; eventTarget names the control that raised the postback (a button's name
    // goes in the fields instead). files: field name -> (file name, content).
    public string PostBack(string eventTarget, Dictionary<string, string> fields = null, string eventArgument = "",
        Dictionary<string, (string, byte[])> files = null)
    {
        var doc = new HtmlParser().ParseDocument(Html);
        var form = doc.Forms[0];
        var values = new Dictionary<string, string>();
        foreach (var input in form.QuerySelectorAll("input[name]"))
        {
            string type = (input.GetAttribute("type") ?? "text").ToLower();
            if (type is "submit" or "button" or "image" or "file") continue;
            if ((type is "checkbox" or "radio") && !input.HasAttribute("checked")) continue;
            values[input.GetAttribute("name")] = input.GetAttribute("value") ?? (type is "checkbox" or "radio" ? "on" : "");
        }
        foreach (var select in form.QuerySelectorAll("select[name]"))
        {
            var option = select.QuerySelector("option[selected]") ?? select.QuerySelector("option");
            if (option != null) values[select.GetAttribute("name")] = option.GetAttribute("value") ?? option.TextContent;
        }
        foreach (var area in form.QuerySelectorAll("textarea[name]")) values[area.GetAttribute("name")] = area.TextContent;
        values["__EVENTTARGET"] = eventTarget;
        values["__EVENTARGUMENT"] = eventArgument;
        foreach (var kv in fields ?? new()) values[kv.Key] = kv.Value;
        HttpContent content;
        if (files == null) content = new FormUrlEncodedContent(values);
        else
        {
            var multipart = new MultipartFormDataContent();
            foreach (var kv in values) multipart.Add(new StringContent(kv.Value), kv.Key);
            foreach (var kv in files) multipart.Add(new ByteArrayContent(kv.Value.Item2), kv.Key, kv.Value.Item1);
            content = multipart;
        }
        return Send(new HttpRequestMessage(HttpMethod.Post, new System.Uri(new System.Uri(Url), form.GetAttribute("action") ?? Url)) { Content = content });
    }

    // Signs in through the sign-in stand-in and lands on the given page.
    public string SignIn(string login, string password, string page)
    {
        Get("stubs/SignIn.aspx?ReturnUrl=" + System.Uri.EscapeDataString("/" + page));
        return PostBack("", new() { ["txtLogin"] = login, ["txtPassword"] = password, ["btnSignIn"] = "Sign in" });
    }

    // Reads the SQL Server stand-in's database file.
    public static List<object[]> Query(string sql)
    {
        using var db = new SqliteConnection("Data Source=" + (System.Environment.GetEnvironmentVariable("SQLSTANDIN_DB") ?? "/tmp/sqlstandin.db"));
        db.Open();
        var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        using var r = cmd.ExecuteReader();
        var rows = new List<object[]>();
        while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
        return rows;
    }
}
