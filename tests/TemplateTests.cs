/*
 * Drives InvokeVar and EntrustVar against a fresh SQLite database built from App_Data/shop.sql
 * plus the Orders rows, under a hand-built HttpContext with an in-memory session. The constructor
 * rebuilds the database and opens a request for DetailID=2 before every test. Tests then switch
 * the request, sign a shopper in or edit rows before calling either class. Parallel runs are off
 * because every test shares HttpContext.Current, the AppDomain data and one database file.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using LoadTemplate;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TemplateTests
{
    // Two cart lines of shopper ann (2 x 12.5 + 3 x 8.8 = 51.4), bob's cart line, and ann's paid order 2.
    const string Orders =
        "insert into product values (1, 12.5), (2, 8.8), (3, 100);" +
        "insert into orderdetail values (1, 'ann', 8, 'G-1', 51.4, 'Ann Lee', '1 Road', '555-0100', '100000', 'ring first')," +
        " (2, 'ann', 1, 'G-2', 25.5, 'Ann Lee', '1 Road', '555-0100', '100000', '')," +
        " (3, 'bob', 8, 'G-3', 100, 'Bob', '2 Road', '555-0101', '200000', '');" +
        "insert into orders values (1, 1, 1, 2), (2, 1, 2, 3), (3, 3, 3, 5), (4, 2, 1, 1);";

    /// <summary>
    /// Request hands this writer to every HttpResponse it creates, so anything written to the
    /// response during a test collects here.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    // The site's own Web.config, a fresh database from shop.sql and a request as the host would hand it to a page.
    public TemplateTests()
    {
        // Takes the site root, which holds Web.config and App_Data, to be four folders above the
        // test binary's folder.
        string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        string dir = Path.Combine(Path.GetTempPath(), "loadtemplate-tests");
        Directory.CreateDirectory(dir);
        // Sets the application virtual path and physical path that System.Web reads, and the
        // folder that |DataDirectory| in the SQLite connection strings expands to.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".appPath", root);
        AppDomain.CurrentDomain.SetData("DataDirectory", dir);
        // Deleting the file lets Sql create an empty database, so edits from an earlier test, such
        // as openpay = 0, don't carry over.
        File.Delete(Path.Combine(dir, "shop.db"));
        Sql(File.ReadAllText(Path.Combine(root, "App_Data/shop.sql")) + Orders);
        // Detail 2 is ann's 25.5 order, which the payment tests expect by default.
        Request("DetailID=2");
    }

    void Request(string query)
    {
        var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/Pay.aspx", query), new HttpResponse(output));
        // Each call gets a new, empty session, so calling Request signs the shopper out; the loop
        // in the missing-order test signs in again after each Request for this reason.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current = context;
    }

    static void Sql(string sql)
    {
        using (var conn = new SqliteConnection("Data Source=|DataDirectory|shop.db"))
        {
            conn.Open();
            // A single ExecuteNonQuery runs the whole batch of semicolon-separated statements.
            new SqliteCommand(sql, conn).ExecuteNonQuery();
        }
    }

    static void SignIn(string name)
    {
        // Stores the shopper in the session under "Shop", which SessionOprate.Shop reads back.
        SessionOprate.SessionOprate.Shop = new SessionOprate.Shopper { username = name };
    }

    [Fact]
    public void UnknownNameGivesNullThroughBothClasses()
    {
        Assert.Null(new InvokeVar().InvokeMethod("ParseNothing", "x"));
        Assert.Null(new EntrustVar().Eval("ParseNothing", "x"));
    }

    [Fact]
    public void SiteNameUrlAndSkinFolderComeThroughBothClasses()
    {
        var invoke = new InvokeVar();
        var entrust = new EntrustVar();
        Assert.Equal("<b>Online Shop</b>", invoke.InvokeMethod("ParseWebName", "<b>WebName</b>"));
        Assert.Equal("go http://127.0.0.1:8080/", invoke.InvokeMethod("ParseWebUrl", "go WebUrl"));
        // The folder matches GetTem's default ~/TemHtml/Blank without the "~/" prefix.
        Assert.Equal("TemHtml/Blank/site.css", invoke.InvokeMethod("ParseSkinDir", "SkinDir/site.css"));
        Assert.Equal("Online Shop", entrust.Eval("ParseWebName", ""));
        Assert.Equal("http://127.0.0.1:8080/", entrust.Eval("ParseWebUrl", ""));
        Assert.Equal("TemHtml/Blank", entrust.Eval("ParseSkinDir", ""));
    }

    [Fact]
    public void CartCountsAndTotalsOnlyTheSignedInShoppersCart()
    {
        var invoke = new InvokeVar();
        var entrust = new EntrustVar();
        // The output of ParseCartProNum is passed to ParseCartTotalPrice, so both markers are
        // replaced in one string. With nobody signed in, both become 0.
        Assert.Equal("0 items, 0", invoke.InvokeMethod("ParseCartTotalPrice", (string)invoke.InvokeMethod("ParseCartProNum", "CartProNum items, CartTotalPrice")));
        Assert.Equal("0", entrust.Eval("ParseCartProNum", ""));
        Assert.Equal("0", entrust.Eval("ParseCartTotalPrice", ""));

        SignIn("ann");
        // The 5 comes from quantities 2 + 3 in the orders rows under detail 1. Bob's detail 3 and
        // ann's order under detail 2 are not counted.
        Assert.Equal("5 items, 51.4", invoke.InvokeMethod("ParseCartTotalPrice", (string)invoke.InvokeMethod("ParseCartProNum", "CartProNum items, CartTotalPrice")));
        Assert.Equal("5", entrust.Eval("ParseCartProNum", ""));
        Assert.Equal("51.4", entrust.Eval("ParseCartTotalPrice", ""));
    }

    [Fact]
    public void InvokeVarShowsEveryEnabledPaymentForTheOrder()
    {
        SignIn("ann");
        string html = (string)new InvokeVar().InvokeMethod("ParseInterPay", "InterPay");
        // The same amount appears three ways: 25.50 with two decimals here, 25.5 as the Alipay
        // price, and 2550 for Tenpay's total_fee, which is 25.5 x 100.
        Assert.Contains("name=\"OrderAmount\" value=\"25.50\"", html);
        Assert.Contains("name=\"v_rcvname\" type=\"hidden\" value=\"Ann Lee\"", html);
        Assert.Contains("value=\"1 Road\"", html);
        Assert.Contains("name=\"v_amount\" type=\"hidden\" value=\"25.76\"", html);
        // Links are HTML-encoded into the page, so "&" appears as "&amp;". HttpUtility writes the
        // URL-encoded return_url with lowercase hex escapes.
        Assert.Contains("return_url=http%3a%2f%2f127.0.0.1%3a8080%2ftenpayApp%2freturn_url.aspx&amp;", html);
        Assert.Contains("return_url=http%3a%2f%2f127.0.0.1%3a8080%2fjs_vs2005_gb%2freturn_url.aspx&amp;", html);
        Assert.Contains("out_trade_no=G-2&amp;", html);
        Assert.Contains("https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi?", html);
        Assert.Contains("sp_billno=G-2", html);
        Assert.Contains("total_fee=2550&amp;", html);
        Assert.Contains("https://www.alipay.com/cooperate/gateway.do?", html);
        Assert.Contains("price=25.5&amp;", html);
        // sign_type ends the Alipay link because Create_url appends it after sign.
        Assert.Contains("&amp;sign_type=MD5", html);
    }

    [Fact]
    public void EntrustVarShowsTheTenpayAndAlipayLinks()
    {
        SignIn("ann");
        string html = new EntrustVar().Eval("ParseInterPay", "InterPay");
        Assert.Contains("sp_billno=G-2", html);
        Assert.Contains("return_url=http%3a%2f%2f127.0.0.1%3a8080%2ftenpayApp%2freturn_url.aspx&amp;", html);
        Assert.Contains("out_trade_no=G-2&amp;", html);
        Assert.Contains("TemHtml/Blank/images/1.jpg", html);
        Assert.Contains("price=25.5&amp;", html);
        // EntrustVar's output carries no OrderAmount field, unlike InvokeVar's.
        Assert.DoesNotContain("OrderAmount", html);
    }

    [Fact]
    public void AnotherShoppersMissingOrUnknownOrderShowsNoButtons()
    {
        SignIn("bob");
        // Detail 2 belongs to ann, so bob gets an empty string from InvokeVar and an empty table
        // from EntrustVar.
        Assert.Equal("", new InvokeVar().InvokeMethod("ParseInterPay", "InterPay"));
        Assert.Equal("<table style='width:100%;'><tr></tr></table>", new EntrustVar().Eval("ParseInterPay", "InterPay"));
        // Covers a request with no DetailID and a DetailID that matches no row.
        foreach (string query in new[] { "", "DetailID=99" })
        {
            Request(query);
            SignIn("ann");
            Assert.Equal("", new InvokeVar().InvokeMethod("ParseInterPay", "InterPay"));
            Assert.Equal("<table style='width:100%;'><tr></tr></table>", new EntrustVar().Eval("ParseInterPay", "InterPay"));
        }
    }

    [Fact]
    public void ClosedPaymentShowsNoButtonsAndAnEmptyParameterAnError()
    {
        // Turns off every payment row at once.
        Sql("update pay set openpay = 0");
        Assert.Equal("", new InvokeVar().InvokeMethod("ParseInterPay", "InterPay"));
        Assert.Equal("<table style='width:100%;'><tr></tr></table>", new EntrustVar().Eval("ParseInterPay", "InterPay"));

        // An empty template makes ParseInterPay write an error to the response. Any exception is
        // swallowed because only the written text is checked.
        try { new InvokeVar().InvokeMethod("ParseInterPay", ""); } catch (Exception) { }
        Assert.StartsWith("InterPay Error!", output.ToString());
    }
}
