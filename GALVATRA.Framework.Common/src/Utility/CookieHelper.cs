/*
 * Wraps cookie reads and writes on the current HTTP request, so every method needs
 * HttpContext.Current to be set before it is called.
 */
using System;
using System.Web;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// Cookie操作类
    /// </summary>
    public class CookieHelper
    {
        /// <summary>
        /// 设置Cookie，hours小时后过期；本次请求中随即可读到
        /// </summary>
        public static void SetCookie(string name, string value, int hours)
        {
            HttpCookie cookie = new HttpCookie(name, value);
            cookie.Expires = DateTime.Now.AddHours(hours);
            HttpContext.Current.Response.Cookies.Set(cookie);
            // Without this line, GetCookie would keep returning the value the browser sent until
            // the cookie came back on a later request.
            HttpContext.Current.Request.Cookies.Set(cookie);
        }
        /// <summary>
        /// 取得请求中Cookie的值，没有时返回null
        /// </summary>
        public static string GetCookie(string name)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[name];
            return cookie == null ? null : cookie.Value;
        }
        /// <summary>
        /// 删除Cookie
        /// </summary>
        public static void RemoveCookie(string name)
        {
            // An expiry a day in the past makes the browser drop the cookie; for the rest of this
            // request it reads as an empty string, not null.
            SetCookie(name, "", -24);
        }
    }
}
