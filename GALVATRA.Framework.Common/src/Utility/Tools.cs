/*
 * Small static helpers over strings, configuration and the current web request; the helpers that
 * use the request need HttpContext.Current.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// 常用工具类
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// 取得当前请求的客户端IP地址
        /// </summary>
        public static string GetIPAddress()
        {
            return HttpContext.Current.Request.UserHostAddress;
        }
        /// <summary>
        /// 替换字符串中所有的指定内容
        /// </summary>
        public static string GetReplace(string source, string find, string replacement)
        {
            return source.Replace(find, replacement);
        }
        /// <summary>
        /// 输出错误信息并结束当前请求
        /// </summary>
        public static void ErrView(string message)
        {
            // The message is written before End, so it is the last output of the response.
            HttpContext.Current.Response.Write(message);
            HttpContext.Current.Response.End();
        }
        /// <summary>
        /// 按分隔符拆分字符串
        /// </summary>
        public static string[] GetCF(string source, char separator)
        {
            // Empty parts are kept: "1..2" gives three parts, with an empty middle one.
            return source.Split(separator);
        }
        /// <summary>
        /// 读取web.config中appSettings的值，没有时返回默认值
        /// </summary>
        public static string ReadWebConfig(string key, string defaultValue)
        {
            // Only a missing key falls back to the default; a key set to an empty string returns
            // that empty string.
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }
        /// <summary>
        /// 取左边n个字符
        /// </summary>
        public static string Left(string text, int n)
        {
            // An n at or beyond the length returns the text unchanged.
            return text.Length > n ? text.Substring(0, n) : text;
        }
        /// <summary>
        /// 取得字符串的MD5值(十六进制)
        /// </summary>
        public static string GetHash(string text)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
            // The result is 32 upper-case hex digits, because only the hyphens from BitConverter
            // are removed.
            return BitConverter.ToString(hash).Replace("-", "");
        }
        /// <summary>
        /// 取得数字的整数部分(0)或小数部分(1)
        /// </summary>
        public static string GetZS(string number, int part)
        {
            // Example: "12.5" gives "12" for part 0 and "5" for any other part; "12" gives "0" for
            // any part but 0.
            string[] parts = number.Split('.');
            if (part == 0) return parts[0];
            return parts.Length > 1 ? parts[1] : "0";
        }
        /// <summary>
        /// 取得站点路径对应的物理路径
        /// </summary>
        public static string GetMapPath(string path)
        {
            return HttpContext.Current.Server.MapPath(path);
        }
    }
}
