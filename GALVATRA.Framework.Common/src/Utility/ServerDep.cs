/*
 * Static helpers that report details about the web server and runtime, each returned as a string.
 * Methods that read HttpContext.Current need an ASP.NET request in progress, because outside one
 * that property is null and dereferencing it throws. The methods that read Environment work
 * without a request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;



namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// Holds no state, so each call reads its value fresh.
    /// </summary>
    public class ServerDep
    {
        public static string GetServerIP()
        {
            // LOCAL_ADDR is the server-side address the current request arrived on.
            return HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"];
        }

        /// <summary>
        ///取得当前服务器计算机名
        /// </summary>
        /// <returns></returns>
        public static string GetServerName() 
        {
           return HttpContext.Current.Server.MachineName;
            
        }

        /// <summary>
        /// 取得服务器系统
        /// </summary>
        /// <returns></returns>
        public static string GetServerOS()
        {
            OperatingSystem os = Environment.OSVersion;
            // Gives only the platform enum name, such as Win32NT, and no version number.
            return os.Platform.ToString();
        }


        /// <summary>
        /// 取得服务器系统
        /// </summary>
        /// <returns></returns>
        public static string GetServerOSServicePack()
        {
            // OperatingSystem.ToString combines the platform name, the version and any service
            // pack text.
            return Environment.OSVersion.ToString();
        }


        /// <summary>
        /// 取得服务器系统
        /// </summary>
        /// <returns></returns>
        public static string GetServerOSID()
        {
            OperatingSystem os = Environment.OSVersion;
            // Gives only the numeric version, without the platform or service pack.
            return os.Version.ToString();

        }


        /// <summary>
        /// 取得服务器端口
        /// </summary>
        /// <returns></returns>
        public static string GetServerPort()
        {
            // The port comes back as text, for example "80".
            return HttpContext.Current.Request.ServerVariables["SERVER_PORT"];
        }

        /// <summary>
        /// 取得服务器IIS版本
        /// </summary>
        /// <returns></returns>
        public static string GetServerIIS()
        {
            return HttpContext.Current.Request.ServerVariables["SERVER_SOFTWARE"];
        }

        /// <summary>
        /// 取得服务器物理路径
        /// </summary>
        /// <returns></returns>
        public static string GetServerPath()
        {
            // APPL_PHYSICAL_PATH is the disk folder of the application root, not of the current
            // page.
            return HttpContext.Current.Request.ServerVariables["APPL_PHYSICAL_PATH"];
        }

        /// <summary>
        /// 取得CurrentExecutionFilePath及当前web信息
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentExecutionFilePath()
        {
            // After Server.Transfer or Server.Execute this is the handler now running, which can
            // differ from the requested URL.
            return HttpContext.Current.Request.CurrentExecutionFilePath;
        }

        /// <summary>
        /// 取得服务器.NET CLR版本
        /// </summary>
        /// <returns></returns>
        public static string GetServerNetCLR()
        {

            int nBuild = System.Environment.Version.Build;
            int nMajor = System.Environment.Version.Major;
            int nMinor = System.Environment.Version.Minor;
            int nRevision = System.Environment.Version.Revision;
            return nMajor + "." + nMinor + "." + nBuild + "." + nRevision;
        }

        /// <summary>
        /// 取得脚本超时
        /// </summary>
        /// <returns></returns>
        public static string GetScriptTimeout()
        {
            // ScriptTimeout is measured in seconds.
            return HttpContext.Current.Server.ScriptTimeout.ToString();
        }

        /// <summary>
        /// 取得服务器端域名
        /// </summary>
        /// <returns></returns>
        public static string GetServerDomain()
        {
            // SERVER_NAME is the host name that the request addressed.
            return HttpContext.Current.Request.ServerVariables["SERVER_NAME"].ToString();
        }

    }
}
