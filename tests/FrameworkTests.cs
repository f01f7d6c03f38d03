/*
 * Exercises the framework inside a hand-built request through Site.Run, which passes the test page
 * to each job and returns what the response wrote. Several tests compare the size of the Log
 * folder before and after, because a logged entry is the only visible sign that a failure was
 * caught. The expectations rely on the test site's web.config, where cookie and cache keys get a
 * T_ prefix and session keys a GALVATRA_ prefix. They also rely on its database and on
 * App_Data/ipdata.txt in the output directory.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using GALVATRA.Framework.Common.Utility;
using Winson.Framework.DBProviders;
using Xunit;

namespace GALVATRA.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Sums the file sizes in the Log folder; the result is zero when the folder does not exist
        /// yet, so the first logged entry still counts as growth.
        /// </summary>
        static long LogSize()
        {
            DirectoryInfo log = new DirectoryInfo(Path.Combine(Site.AppPath, "Log"));
            long size = 0;
            if (log.Exists) foreach (FileInfo file in log.GetFiles()) size += file.Length;
            return size;
        }

        [Fact]
        public void RequestValuesAndUrlCoding()
        {
            // The query is a=1 and no form is posted, so missing values come back as empty
            // strings. URL coding must round-trip spaces, ampersands and Chinese text.
            Site.Run(p =>
            {
                Assert.Equal("1", p.GetQuery("a"));
                Assert.Equal("", p.GetQuery("b"));
                Assert.Equal("", p.GetForm("a"));
                Assert.Equal("中 文&", p.GetUrlEncoding(p.SetUrlEncoding("中 文&")));
            }, "a=1");
        }

        [Fact]
        public void KeysTakeTheirPrefixFromWebConfig()
        {
            Assert.Equal("T_x", GALVATRAPage.CookieKey("x"));
            Assert.Equal("T_x", GALVATRAPage.CacheKey("x"));
            Assert.Equal("T_", GALVATRAPage.Key());
            Assert.Equal("GALVATRA_x", GALVATRAPage.SessionKey("x"));
        }

        [Fact]
        public void CookiesArePrefixedButCodeAndMyCity()
        {
            // The request carries the cookie T_Name=v, so Name is read through the prefix, and
            // Other is missing and reads as empty.
            Site.Run(p =>
            {
                Assert.Equal("v", GALVATRAPage.GetCookies("Name"));
                Assert.Equal("", GALVATRAPage.GetCookies("Other"));
                GALVATRAPage.SCookies("New", "n", 1);
                GALVATRAPage.SCookies("code", "c", 1);
                GALVATRAPage.SCookies("MyCity1", "m", 1);
                GALVATRAPage.DelCookies("Name");
                HttpCookieCollection cookies = p.Response.Cookies;
                Assert.Equal("n", cookies["T_New"].Value);
                Assert.True(cookies["T_New"].Expires > DateTime.Now.AddHours(23));
                // The name code and names starting with MyCity are written without the prefix.
                Assert.Equal("c", cookies["code"].Value);
                Assert.Equal("m", cookies["MyCity1"].Value);
                // Deleting writes the prefixed cookie with a past expiry instead of removing it
                // from the collection.
                Assert.True(cookies["T_Name"].Expires < DateTime.Now);
            }, cookie: "T_Name=v");
        }

        [Fact]
        public void ApplicationCache()
        {
            Site.Run(p =>
            {
                // Cache values live in Application state under the prefixed key, which is why the
                // test can read T_c directly.
                p.SCache("c", 5);
                Assert.Equal(5, p.GetCache("c"));
                Assert.Equal(5, p.Application["T_c"]);
                p.DelCache("c");
                Assert.Null(p.GetCache("c"));
            });
        }

        [Fact]
        public void CheckSubmitAcceptsOwnRefererAndSetsSift()
        {
            string sift = null;
            // An empty output means CheckSubmit accepted the request. The Sift cookie is expected
            // to hold the MD5 of the server address joined to itself.
            string output = Site.Run(p => { p.CheckSubmit(); sift = p.Response.Cookies["T_Sift"].Value; }, referer: "http://127.0.0.1/form.aspx");
            Assert.Equal("", output);
            Assert.Equal(Tools.GetHash("127.0.0.1127.0.0.1"), sift);
            // Only the host of the referer is compared, so the scheme makes no difference.
            Assert.Equal("", Site.Run(p => p.CheckSubmit(), referer: "https://127.0.0.1/form.aspx"));
        }

        [Fact]
        public void CheckSubmitRefusesForeignRefererAndForgedSift()
        {
            // A foreign host and a missing referer are refused with the same message.
            Assert.StartsWith("禁止从外部提交数据！", Site.Run(p => p.CheckSubmit(), referer: "http://example.org/form.aspx"));
            Assert.StartsWith("禁止从外部提交数据！", Site.Run(p => p.CheckSubmit()));
            // A same-host referer with a Sift cookie that does not match the hash gets a different
            // refusal.
            Assert.Equal("·禁止发布垃圾信息", Site.Run(p => p.CheckSubmit(), referer: "http://127.0.0.1/", cookie: "T_Sift=forged"));
        }

        [Fact]
        public void CheckValidateCode()
        {
            // The first check runs with nothing in the session, which is expected to be logged;
            // the later comparisons ignore case.
            long before = LogSize();
            Site.Run(p =>
            {
                Assert.False(p.CheckValidateCode("AbC"));
                p.Session[GALVATRAPage.SessionKey("validate_code")] = "AbC";
                Assert.True(p.CheckValidateCode("abc"));
                Assert.False(p.CheckValidateCode("abd"));
            });
            Assert.True(LogSize() > before);
        }

        [Fact]
        public void CheckNum()
        {
            // Digits pass with no output, while text with spaces and operators writes the refusal
            // message.
            Assert.Equal("", Site.Run(p => GALVATRAPage.Check_num("123")));
            Assert.Equal("请不要输入非法字符！", Site.Run(p => GALVATRAPage.Check_num("1 or 1=1")));
        }

        [Fact]
        public void EncryptRoundTrip()
        {
            Site.Run(p =>
            {
                // The round trips cover the default key, a caller's own key that must give
                // different cipher text, and WEncrypt on both strings and bytes.
                Assert.Equal("你好 hello", GALVATRAPage.Decrypt(GALVATRAPage.Encrypt("你好 hello")));
                string own = GALVATRAPage.Encrypt("hello", "MyOwnKey");
                Assert.NotEqual(GALVATRAPage.Encrypt("hello"), own);
                Assert.Equal("hello", GALVATRAPage.Decrypt(own, "MyOwnKey"));
                Assert.Equal("hello", new WEncrypt().Decrypt(new WEncrypt().Encrypt("hello")));
                Assert.Equal(new byte[] { 1, 2, 3 }, new WEncrypt().Decrypt(new WEncrypt().Encrypt(new byte[] { 1, 2, 3 })));
            });
        }

        [Fact]
        public void EncryptWithOwnKeysAtTheSameTime()
        {
            bool wrong = false;
            // Two keys alternate across many parallel iterations, which checks that text encrypted
            // under one key never decrypts wrongly under the same key while the other key is in
            // use. The shared flag is only ever set to true.
            Parallel.For(0, 20000, i =>
            {
                string key = i % 2 == 0 ? "FirstKey" : "OtherKey";
                if (GALVATRAPage.Decrypt(GALVATRAPage.Encrypt("text" + i, key), key) != "text" + i) wrong = true;
            });
            Assert.False(wrong);
        }

        [Fact]
        public void DecryptWithWrongKeyOrBadTextGivesTheTextBack()
        {
            long before = LogSize();
            Site.Run(p =>
            {
                string own = GALVATRAPage.Encrypt("a secret text", "MyOwnKey");
                // A wrong key, or text that is not Base64, returns the input unchanged and writes
                // a log entry.
                Assert.Equal(own, GALVATRAPage.Decrypt(own, "OtherKey"));
                Assert.Equal("not base64!", GALVATRAPage.Decrypt("not base64!"));
            });
            Assert.True(LogSize() > before);
        }

        [Fact]
        public void DatabaseCounters()
        {
            Site.Run(p =>
            {
                // Closing the shared connection after the schema change checks that later calls
                // reopen it.
                DBManage.ExecuteNonQuery("drop table if exists galvatra_counter; create table galvatra_counter (id int, grp int)", null);
                DBManage.Conn.Close();
                // On an empty table the next ID is 1.
                Assert.Equal(1, p.GetMaxID("id", "galvatra_counter"));
                DBManage.ExecuteNonQuery("insert into galvatra_counter values (1, 1), (5, 1), (9, 2)", null);
                NameValueCollection group1 = new NameValueCollection { { "grp", "1" } };
                // Rows 1, 5 and 9 give 10 overall; restricted to grp 1, the maximum is 5, so the
                // next ID is 6.
                Assert.Equal(10, p.GetMaxID("id", "galvatra_counter"));
                Assert.Equal(6, p.GetMaxID("id", "galvatra_counter", group1));
                // IDAdd adds 3 to id on the two grp 1 rows and returns the affected count: ids 1
                // and 5 become 4 and 8, so the next grp 1 ID is 9.
                Assert.Equal(2, p.IDAdd("id", "galvatra_counter", 3, group1));
                Assert.Equal(9, p.GetMaxID("id", "galvatra_counter", group1));
                // IDCut with no step subtracts 1 from the grp 1 rows, giving 3 and 7, so the next
                // ID is 8.
                Assert.Equal(2, p.IDCut("id", "galvatra_counter", group1));
                Assert.Equal(8, p.GetMaxID("id", "galvatra_counter", group1));
                // A null condition touches all three rows, which become 4, 8 and 10, so the next
                // ID is 11.
                Assert.Equal(3, p.IDAdd("id", "galvatra_counter", null));
                Assert.Equal(11, p.GetMaxID("id", "galvatra_counter"));
                NameValueCollection both = new NameValueCollection { { "grp", "1" }, { "id", "4" } };
                // Two conditions are joined with and: grp 1 with id 4 matches one row, so the next
                // ID is 5.
                Assert.Equal(5, p.GetMaxID("id", "galvatra_counter", both));
                DBManage.ExecuteNonQuery("drop table if exists galvatra_big; create table galvatra_big (id bigint); insert into galvatra_big values (7)", null);
                // A bigint column must still give an int result.
                Assert.Equal(8, p.GetMaxID("id", "galvatra_big"));
            });
        }

        [Fact]
        public void DatabaseErrorsAreLogged()
        {
            long before = LogSize();
            Site.Run(p =>
            {
                // GetMaxID lets the error through, while IDAdd and IDCut return 0; the growth of
                // the log shows the failures were recorded.
                Assert.ThrowsAny<Exception>(() => p.GetMaxID("id", "galvatra_missing"));
                Assert.Equal(0, p.IDAdd("id", "galvatra_missing", null));
                Assert.Equal(0, p.IDCut("id", "galvatra_missing", 1, new NameValueCollection { { "grp", "1" } }));
            });
            Assert.True(LogSize() > before);
        }

        [Fact]
        public void FsoIsTrue()
        {
            Site.Run(p =>
            {
                // Paths are site-relative and are mapped into the output directory.
                Assert.True(p.FsoIsTrue(FsoMethod.IsFolder, "/App_Data"));
                Assert.False(p.FsoIsTrue(FsoMethod.IsFile, "/App_Data"));
                Assert.True(p.FsoIsTrue(FsoMethod.IsFile, "/App_Data/ipdata.txt"));
                Assert.False(p.FsoIsTrue(FsoMethod.IsFolder, "/App_Data/ipdata.txt"));
                Assert.True(p.FsoIsTrue(FsoMethod.Exist, "/App_Data"));
                Assert.False(p.FsoIsTrue(FsoMethod.Exist, "/nothing"));
            });
        }

        [Fact]
        public void JSPlay()
        {
            Site.Run(p =>
            {
                // Type 0 builds SWFObject markup, and type 1 builds script that targets the
                // element with the given id.
                string flash = p.JSPlay(0, "box", "/v.flv", "400", "300");
                Assert.Contains("new SWFObject('/swf/player.swf','player','400','300','9')", flash);
                Assert.Contains("file=/v.flv", flash);
                string silverlight = p.JSPlay(1, "box", "/v.wmv", "400", "300");
                Assert.Contains("document.getElementById(\"box\")", silverlight);
                Assert.Contains("file:'/v.wmv'", silverlight);
            });
        }

        [Fact]
        public void SetLink()
        {
            Site.Run(p =>
            {
                // 45 records at 10 per page, on page 3, give five pages, linked through a pages
                // parameter.
                string bar = p.SetLink(45, 3, 10, "pg", "条", "<p>");
                Assert.StartsWith("<p><div class=\"pagebar\">共有 45条&nbsp;", bar);
                Assert.Contains("<a href=\"?pages=1\" class=\"pg\">首页</a> <a href=\"?pages=2\" class=\"pg\">上一页</a>", bar);
                Assert.Contains("<a href=\"?pages=2\" class=\"pg\">2</a> <span>3</span> <a href=\"?pages=4\" class=\"pg\">4</a>", bar);
                Assert.Contains("<a href=\"?pages=4\" class=\"pg\">下一页</a> <a href=\"?pages=5\" class=\"pg\">尾页</a>", bar);
                Assert.DoesNotContain("?pages=6", bar);
                // Passing language 0 explicitly gives the same bar as the default.
                Assert.Equal(bar, p.SetLink(45, 3, 10, "pg", "条", "<p>", 0));
                // This overload takes the parameter name before the page size, and language 1
                // switches to English labels.
                string english = p.SetLink(45, 1, "p", 10, "pg", " items", "", 1);
                Assert.Contains("Total 45 items", english);
                Assert.Contains("<span>First</span> <span>Prev</span> <span>1</span> <a href=\"?p=2\" class=\"pg\">2</a>", english);
                Assert.Contains("<a href=\"?p=2\" class=\"pg\">Next</a> <a href=\"?p=5\" class=\"pg\">Last</a>", english);
            });
        }

        [Fact]
        public void SetLinkOnTheLastOrOnlyPage()
        {
            Site.Run(p =>
            {
                // On the last page, Next and Last become spans; with 3 records there is a single
                // page, and nothing is linked.
                Assert.EndsWith("<a href=\"?pages=4\" class=\"\">4</a> <span>5</span> <span>下一页</span> <span>尾页</span> </div>\r\n", p.SetLink(50, 5, 10, "", "条", ""));
                Assert.Contains("<span>首页</span> <span>上一页</span> <span>1</span> <span>下一页</span> <span>尾页</span>", p.SetLink(3, 1, 10, "", "条", ""));
            });
        }

        [Fact]
        public void CreateTableAndLabelCss()
        {
            Site.Run(p =>
            {
                // Cells are laid out three per row: 7 cells leave a last row with one cell, and 2
                // cells fit in one short row.
                Assert.Equal("<table><tr><td></td><td></td><td></td></tr><tr><td></td><td></td><td></td></tr></table>", p.CreateTable(6, 3, 0));
                Assert.Equal("<table><tr><td></td><td></td><td></td></tr><tr><td></td><td></td><td></td></tr><tr><td></td></tr></table>", p.CreateTable(7, 3, 0));
                Assert.Equal("<table><tr><td></td><td></td></tr></table>", p.CreateTable(2, 3, 0));
                // An empty class name gives no attribute at all.
                Assert.Equal(" Class='red'", GALVATRAPage.LabelCss("red"));
                Assert.Equal("", GALVATRAPage.LabelCss(""));
            });
        }

        [Fact]
        public void ServerFacts()
        {
            Site.Run(p =>
            {
                Assert.Equal("127.0.0.1", ServerDep.GetServerIP());
                Assert.Equal(Environment.MachineName, ServerDep.GetServerName());
                Assert.Equal(Environment.OSVersion.Platform.ToString(), ServerDep.GetServerOS());
                Assert.Equal(Environment.OSVersion.ToString(), ServerDep.GetServerOSServicePack());
                Assert.Equal(Environment.OSVersion.Version.ToString(), ServerDep.GetServerOSID());
                Assert.Equal("80", ServerDep.GetServerPort());
                ServerDep.GetServerIIS();
                ServerDep.GetServerPath();
                Assert.Equal("/Default.aspx", ServerDep.GetCurrentExecutionFilePath());
                Assert.Equal(Environment.Version.ToString(), ServerDep.GetServerNetCLR());
                Assert.Equal(p.Server.ScriptTimeout.ToString(), ServerDep.GetScriptTimeout());
                Assert.Equal("127.0.0.1", ServerDep.GetServerDomain());
            });
        }
    }
}
