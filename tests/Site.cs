/*
 * Hosts pages without a web server. A static constructor points the app domain at the test output
 * directory, and TestRequest supplies the URL, the headers and the path mapping. Run wires up a
 * context with an in-process session, then processes a JobPage, whose job runs during Load after
 * the base load handling. All written output is collected in a StringWriter.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using GALVATRA.Framework.Web;

namespace GALVATRA.Tests
{
    /// <summary>
    /// 站点的页面：Job 在页面的 Load 里运行
    /// </summary>
    public class JobPage : BasicPage
    {
        /// <summary>
        /// Must be set before the page is processed; a null Job throws during Load.
        /// </summary>
        public Action<JobPage> Job;
        protected override void OnLoad(EventArgs e)
        {
            // The base handler runs first, so the job sees whatever it has set up.
            base.OnLoad(e);
            Job(this);
        }
    }

    /// <summary>
    /// 手工构造的请求，可带 Referer 与 Cookie；站点根目录是测试的输出目录(web.config 与 App_Data 在此)
    /// </summary>
    public class TestRequest : SimpleWorkerRequest
    {
        public string Referer, Cookie;
        /// <summary>
        /// Every request targets Default.aspx at the site root, with the given query string.
        /// </summary>
        public TestRequest(string query, TextWriter output) : base("/", Site.AppPath, "Default.aspx", query, output) { }
        public override string GetKnownRequestHeader(int index)
        {
            // Only Referer and Cookie are overridden, and a null value leaves that header absent.
            if (index == HeaderReferer) return Referer;
            if (index == HeaderCookie) return Cookie;
            return base.GetKnownRequestHeader(index);
        }
        public override string MapPath(string path)
        {
            // Site paths map under the output directory, so /App_Data/ipdata.txt becomes AppPath
            // plus App_Data/ipdata.txt.
            return Path.Combine(Site.AppPath, path.TrimStart('/'));
        }
    }

    public static class Site
    {
        /// <summary>
        /// The test output directory, which holds web.config and App_Data.
        /// </summary>
        public static readonly string AppPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// README 的测试命令启动的站点
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";

        static Site()
        {
            // The static constructor guarantees these are set before any Run call creates a
            // context.
            AppDomain.CurrentDomain.SetData(".appPath", AppPath);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // 告诉 Mono 这是托管的站点，配置取自站点根目录的 web.config
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        /// <summary>
        /// 在一次带 Session 的请求中运行 job，返回写出的内容
        /// </summary>
        public static string Run(Action<JobPage> job, string query = "", string referer = null, string cookie = null)
        {
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(new TestRequest(query, output) { Referer = referer, Cookie = cookie });
            // Each call gets a fresh, empty session with a 20-minute timeout, so session values
            // never carry over between runs.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test",
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            // Helpers read HttpContext.Current, so it must be set before the page runs.
            HttpContext.Current = context;
            new JobPage { Job = job }.ProcessRequest(context);
            // Flushing pushes buffered output into the writer before it is read.
            context.Response.Flush();
            return output.ToString();
        }
    }
}
