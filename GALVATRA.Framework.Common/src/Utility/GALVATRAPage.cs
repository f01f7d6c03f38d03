/*
 * Acts as a base ASP.NET page that gathers request helpers for derived pages: it reads query and
 * form values as empty strings instead of null, builds config-prefixed keys for session, cookie
 * and Application entries, and reads and writes cookies and Application state under those keys. It
 * also checks postbacks by referrer and by an address-hash cookie, checks captcha codes against
 * session, and wraps WEncrypt for string encryption. It issues MAX and UPDATE statements through
 * DBManage, closing DBManage.Conn after each one. The remaining methods only build HTML strings: a
 * media player script, a pager bar through PageInfo, and an empty table grid.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections.Specialized;
using GALVATRA.Framework.Common.Components;
using Winson.Framework.DBProviders;
using Winson.Framework.LogProviders;

namespace GALVATRA.Framework.Common.Utility
{
    public class GALVATRAPage:System.Web.UI.Page
    {
        /// <summary>
        /// [ThreadStatic] gives each thread its own slot. Every Encrypt/Decrypt overload below
        /// overwrites it with a new WEncrypt before use, so a key set in one call does not carry
        /// into the next.
        /// </summary>
        [ThreadStatic]
        private static WEncrypt _encrypt;

        #region Page Premessive
        /// <summary>
        /// 获取QueryString方法
        /// </summary>
        /// <param name="s">Url参数名称</param>
        /// <returns>Url参数值</returns>
        public string GetQuery(string s)
        {
            // Missing parameters come back as string.Empty rather than null, so callers can
            // compare or parse without null checks; a present but empty parameter also yields an
            // empty string.
            if (Request.QueryString[s] == null)
                return string.Empty;
            else
                return Request.QueryString[s];
        }
        /// <summary>
        /// 获取表单数据
        /// </summary>
        /// <param name="s">表单值</param>
        /// <returns>表单值</returns>
        public string GetForm(string s)
        {
            // Same null-to-empty rule as GetQuery, applied to posted form fields.
            if (Request.Form[s] == null)
                return string.Empty;
            else
                return Request.Form[s];
        }
        /// <summary>
        /// 设置Url编码
        /// </summary>
        /// <param name="str">目标字符串</param>
        /// <returns>路径的URL编码</returns>
        public string SetUrlEncoding(string str)
        {
            // Server.UrlEncode turns spaces into '+' and reserved characters into %XX escapes;
            // GetUrlEncoding reverses it with Server.UrlDecode.
            return Server.UrlEncode(str);
        }
        /// <summary>
        /// 获取Url编码str
        /// </summary>
        /// <param name="str">目标字符串</param>
        /// <returns>返回原始模式的URL字符串。</returns>
        public string GetUrlEncoding(string str)
        {
            return Server.UrlDecode(str);
        }
        /// <summary>
        /// 获取Session对应的键Key
        /// </summary>
        /// <param name="str">调用的变量名称</param>
        /// <returns>GALVATRA_+变量名称(字符串)</returns>
        public static string SessionKey(string str)
        {
            // Session keys take their prefix from the GALVATRASession_Key setting, while cookie,
            // cache and general keys read GALVATRA_Key. Both pass "GALVATRA_" as the default, so
            // SessionKey("validate_code") gives "GALVATRA_validate_code" when that default
            // applies.
            return Tools.ReadWebConfig("GALVATRASession_Key", "GALVATRA_") + str;
        }
        /// <summary>
        /// 获取Cookie对应的键Key
        /// </summary>
        /// <param name="str">调用的变量名称</param>
        /// <returns>GALVATRA_+变量名称(字符串)</returns>
        public static string CookieKey(string str)
        {
            // CookieKey, CacheKey and Key(string) build identical text from GALVATRA_Key, so equal
            // names map to the same key across cookies and Application state.
            return Tools.ReadWebConfig("GALVATRA_Key", "GALVATRA_") + str;
        }
        /// <summary>
        /// 获取Cache对应的键Key
        /// </summary>
        /// <param name="str">调用的变量名称</param>
        /// <returns>GALVATRA_+变量名称(字符串)</returns>
        public static string CacheKey(string str)
        {
            return Tools.ReadWebConfig("GALVATRA_Key", "GALVATRA_") + str;
        }
        /// <summary>
        /// 获取键Key
        /// </summary>
        /// <param name="str">调用的变量名称</param>
        /// <returns>GALVATRA_+变量名称(字符串)</returns>
        public static string Key(string str)
        {
            return Tools.ReadWebConfig("GALVATRA_Key", "GALVATRA_") + str;
        }
        /// <summary>
        /// 获取键Key
        /// </summary>
        /// <returns>GALVATRA_</returns>
        public static string Key()
        {
            return Tools.ReadWebConfig("GALVATRA_Key", "GALVATRA_");
        }
        #endregion
        #region Cookies Premessive
        /// <summary>
        /// 设置Cookie方法
        /// </summary>
        /// <param name="CName">Cookie名称</param>
        /// <param name="Str">Cookie值</param>
        /// <param name="CDay">Cookie时间</param>
        public static void SCookies(string CName, string Str, double CDay)
        {
            // Names equal to CODE, or starting with MYCITY, in any case, keep their raw name;
            // every other name gets the CookieKey prefix. DelCookies and GetCookies repeat this
            // test, so all three must change together, or cookies will be written and looked up
            // under different names. The day count is multiplied by 24 and truncated, e.g. 1.5 →
            // 36 and 0.03 → 0. A null CName throws NullReferenceException at ToUpper.
            if (CName.ToUpper() == "CODE" || Tools.Left(CName.ToUpper(), 6) == "MYCITY")
            {
                CookieHelper.SetCookie(CName, Str, (int)(CDay * 24));
            }
            else
            {
                CookieHelper.SetCookie(CookieKey(CName), Str, (int)(CDay * 24));
            }

        }
        /// <summary>
        /// 删除Cookie
        /// </summary>
        /// <param name="CName">Cookie名称</param>
        public static void DelCookies(string CName)
        {
            if (CName.ToUpper() == "CODE" || Tools.Left(CName.ToUpper(), 6) == "MYCITY")
            {
                CookieHelper.RemoveCookie(CName);
            }
            else
                CookieHelper.RemoveCookie(CookieKey(CName));

        }
        /// <summary>
        /// 获取Cookie的值
        /// </summary>
        /// <param name="CName">Cookie名称</param>
        /// <returns>返回Cookie的值</returns>
        public static object GetCookies(string CName)
        {
            if (CName.ToUpper() == "CODE" || Tools.Left(CName.ToUpper(), 6) == "MYCITY")
            {
                // A missing cookie yields "" rather than null, so callers can call ToString() on
                // the result, as CheckSubmit does.
                if (CookieHelper.GetCookie(CName) == null)
                    return "";
                else
                    return CookieHelper.GetCookie(CName);
            }
            else
            {
                if (CookieHelper.GetCookie(CookieKey(CName)) == null)
                    return "";
                else
                    return CookieHelper.GetCookie(CookieKey(CName));
            }

        }
        #endregion
        #region Application Premesssive
        /// <summary>
        /// 检测的提交是否合法
        /// </summary>
        /// <remarks>
        /// 验证是否外系统提交 ,静态提交内容
        /// </remarks>
        public void CheckSubmit()
        {
            // Rejects requests that have no referrer, or whose referrer host differs from
            // SERVER_NAME when case is ignored.
            if (Request.UrlReferrer == null || string.Compare(Request.UrlReferrer.Host,
                    Request.ServerVariables["SERVER_NAME"].ToString(), true) != 0) {
                Tools.ErrView("禁止从外部提交数据！");
            }
            // 'Sift' is not a CODE or MYCITY name, so it is stored under the prefixed key. When
            // absent, it is set to a hash of the client and server addresses. The check below then
            // compares the stored value, ignoring case, with a fresh hash of the same two
            // addresses, so a request from a remote address other than the one that set the cookie
            // fails.
            if (GetCookies("Sift").ToString() == "")
            {
                SCookies("Sift", Tools.GetHash(Request.ServerVariables["Remote_Addr"] + Request.ServerVariables["LOCAL_ADDR"]), 1);
            }
            //添加身份识别破解安全隐患
            if (GetCookies("Sift").ToString().ToUpper() != Tools.GetHash(Request.ServerVariables["Remote_Addr"] + Request.ServerVariables["LOCAL_ADDR"]).ToUpper())
            {
                Tools.ErrView("·禁止发布垃圾信息");
            }
        }
        /// <summary>
        /// 验证码CheckValidateCode
        /// </summary>
        /// <remarks>
        /// 验证验证码检测值与验证码的值是否一致
        /// </remarks>
        /// <param name="code">验证码值</param>
        /// <returns>True/False</returns>
        public bool CheckValidateCode(string code)
        {
            try
            {
                // The comparison ignores case. A null code or a missing session entry throws
                // NullReferenceException, which the catch logs and turns into false, so an expired
                // session fails validation.
                if (code.ToUpper() != Session[SessionKey("validate_code")].ToString().ToUpper())
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogManage.OutputErrLog(ex, "验证码检测CheckValidateCode" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 设置缓存Cache方法
        /// </summary>
        /// <param name="CName">Cache名称</param>
        /// <param name="Str">Cache值</param>
        public void SCache(string CName, object Str)
        {
            // Values go into Application state, shared by every session of the application, and
            // are keyed with CookieKey; CacheKey would build the same text. Lock/UnLock serialise
            // writers, so concurrent SCache and DelCache calls do not interleave.
            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application[CookieKey(CName)] = Str;
            HttpContext.Current.Application.UnLock();
        }
        /// <summary>
        /// 删除Cache
        /// </summary>
        /// <param name="CName">Cache名称</param>
        public void DelCache(string CName)
        {
            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application.Contents.Remove(CookieKey(CName));
            HttpContext.Current.Application.UnLock();
        }
        /// <summary>
        /// 获取Cache的值
        /// </summary>
        /// <param name="CName">Cache名称</param>
        /// <returns>CacheValue</returns>
        public object GetCache(string CName)
        {
            // Reads without taking the lock, and returns null when the name was never stored or
            // has been deleted.
            return HttpContext.Current.Application[CookieKey(CName)];
        }
        #endregion
        /// <summary>
        /// 检测输入是数字类型
        /// </summary>
        /// <param name="id"></param>
        public static void Check_num(string id)
        {
            // Returns nothing; the only outcome of a failed check is the Tools.ErrView call.
            if (!DataValidator.IsNumberId(id))
            {
                Tools.ErrView("请不要输入非法字符！");
            }
        }
        #region Encrypt/Decrypt
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Decrypt(string str)
        {
            _encrypt = new WEncrypt();
            return _encrypt.Decrypt(str);
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Decrypt(string str, string key)
        {
            _encrypt = new WEncrypt();
            // Keys of five characters or more replace the configured key. RC2 accepts keys of 5 to
            // 16 bytes, and WEncrypt.Key truncates longer strings to 16. Shorter keys are ignored
            // and the configured key is used, so Encrypt and Decrypt must get the same key string
            // for a round trip. A null key throws at key.Length.
            if (key.Length > 4)
            {
                _encrypt.Key = key;
            }
           return _encrypt.Decrypt(str);
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Encrypt(string str)
        {
            _encrypt = new WEncrypt();
            return _encrypt.Encrypt(str);
        }
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Encrypt(string str,string key)
        {
            _encrypt = new WEncrypt();
            // Same key rule as Decrypt(string, string): only keys longer than four characters
            // replace the configured one.
            if (key.Length > 4)
            {
                _encrypt.Key = key;
            }
            return _encrypt.Encrypt(str);
        }
        #endregion
        /// <summary>
        /// Server传过来的值
        /// </summary>
        /// <param name="Str"></param>
        public static string LabelCss(string Str)
        {
            // Returns the attribute with a leading space, ready to append inside a tag, e.g. "red"
            // → " Class='red'". Only the empty string yields "", while null yields " Class=''"
            // because concatenation treats null as empty.
            if (Str != "") return " Class='" + Str + "'"; else
            {
                return "";
            }
        }   
        /// <summary>
        /// 返回最大ID+1
        /// </summary>
        /// <returns></returns>
        public int GetMaxID(string str, string tablename)
        {
            // Passes a null condition collection to the full overload.
            return GetMaxID(str, tablename, null);            
        }
        /// <summary>
        /// 返回最大ID+1
        /// </summary>
        /// <returns></returns>
        public int GetMaxID(string str, string tablename, NameValueCollection conditionValue)
        {
            // Column and table names are concatenated into the SQL text, so they must be real
            // identifiers; conditionValue is handed to DBManage.ExecuteScalar unchanged.
            string sSql = "select max(" + str + ") from " + tablename;
            try
            {
                object obj = DBManage.ExecuteScalar(sSql, conditionValue);
                // On an empty table MAX returns NULL, which arrives as null or as DBNull (whose
                // ToString is empty), giving 1; otherwise the result is the maximum plus one, e.g.
                // 41 → 42.
                if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                {
                    return Convert.ToInt32(obj) + 1;
                }
                return 1;
            }
            catch (Exception e)
            {
                LogManage.OutputErrLog(e, conditionValue);
                // Errors are logged with the conditions and rethrown, unlike IDCut and IDAdd,
                // which log them and return 0; the finally closes DBManage.Conn in both cases.
                throw;
            }
            finally
            {
                DBManage.Conn.Close();
            }

        }
        /// <summary>
        /// 减少num 默认值为1
        /// </summary>
        /// <returns></returns>
        public object IDCut(string str, string tablename, NameValueCollection conditionValue)
        {            
            return IDCut(str, tablename, 1,conditionValue);
        }
        /// <summary>      
        /// 按照指定的参数进行ID的自减 （id - num）
        /// </summary>
        /// <returns></returns>
        public object IDCut(string str,string tablename,int num,NameValueCollection conditionValue)
        {
            // Builds e.g. "update T set hits =hits - 1". The text carries no WHERE clause of its
            // own, and conditionValue goes to DBManage.ExecuteNonQuery unchanged. A negative num
            // turns the decrement into an increment.
            string sSql = "update "+ tablename+" set "+ str+" =" + str + " - " + num;
            try
            {
                return DBManage.ExecuteNonQuery(sSql, conditionValue);
            }
            catch (Exception e)
            {
                LogManage.OutputErrLog(e, conditionValue);
                // Failures are logged and come back as a boxed 0 instead of an exception.
                return 0;
            }
            finally
            {
                DBManage.Conn.Close();
            }
        }
        /// <summary>
        /// 增加ID 默认为增加1
        /// </summary>
        /// <param name="str"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public object IDAdd(string str, string tablename, NameValueCollection conditionValue)
        {
            return IDAdd(str, tablename, 1,conditionValue);
        }
        /// <summary>
        /// 跟进参数对ID进行自加 (id + num)
        /// </summary>
        /// <param name="str"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public object IDAdd(string str,string tablename,int num,NameValueCollection conditionValue)
        {
            // Mirrors IDCut with a plus sign, e.g. num 5 gives "... set c =c + 5"; errors are
            // logged and return 0, and the connection is closed either way.
            string sSql = "update "+ tablename+" set "+ str+" =" + str + " + " + num ;
            try
            {
                return DBManage.ExecuteNonQuery(sSql, conditionValue);
            }
            catch (Exception e)
            {
                LogManage.OutputErrLog(e, conditionValue);
                return 0;
            }
            finally
            {
                DBManage.Conn.Close();
            }
        }
        /// <summary>
        /// 检测文件是否存在
        /// </summary>
        /// <param name="method">判断标志枚举（Exist，IsFolder，IsFile）</param>
        /// <param name="iPath">文件路径</param>
        /// <returns></returns>
        public bool FsoIsTrue(FsoMethod method, string iPath)
        {
            // iPath is a virtual path; Server.MapPath converts it to a physical path before
            // FileSystemObject.IsExist applies the chosen check.
            return FileSystemObject.IsExist(Server.MapPath(iPath), method);
        }
        #region JSPlay/WMVPlay
        /// <summary>
        /// JSPlay
        /// </summary>
        /// <param name="id">0.FlashPlay 其他.SilverlightPlay</param>
        /// <param name="elementId">播放器所在元素的ID</param>
        /// <returns></returns>
        public string JSPlay(int id, string elementId, string videoUrl,string width, string height)
        {
            string rst = "";
            // id 0 emits a SWFObject Flash embed, and any other value emits the Silverlight
            // player. All arguments are inserted verbatim into quoted JavaScript literals, so they
            // must not contain the quote character used around them.
            if (id == 0)
            {
                //Flash播放方式
                rst += "<script type='text/javascript' src='/swf/swfobject.js'></script>\r\n";
                rst += "<script type='text/javascript'>\r\n";
                rst += "var s1 = new SWFObject('/swf/player.swf','player','" + width + "','" + height + "','9');\r\n";
                rst += "s1.addParam('allowfullscreen','true');\r\n";
                rst += "s1.addParam('allowscriptaccess','always');\r\n";
                rst += "s1.addParam('flashvars','file=" + videoUrl + "');\r\n";
                rst += "s1.write('" + elementId + "');\r\n";
                rst += "</script>\r\n";
            }
            else
            {
                //Silvelight播放方式
                rst += "<script type=\"text/javascript\" src=\"/swf/silverlight.js\"></script>\r\n";
                rst += "<script type=\"text/javascript\" src=\"/swf/player.js\"></script>\r\n";
                rst += "<script type=\"text/javascript\">\r\n";
                rst += "var elm = document.getElementById(\"" + elementId + "\");\r\n";
                rst += "var src = '/swf/wmvplayer.xaml';\r\n";
                rst += "var cfg = {\r\n";
                rst += "file:'" + videoUrl + "',\r\n";
                rst += "width:'" + width + "',\r\n";
                rst += "height:'" + height + "'\r\n";
                rst += "};\r\n";
                rst += "var ply = new jeroenwijering.Player(elm,src,cfg);\r\n";
                rst += "</script>\r\n";
            }
            return rst;
        }
        #endregion
        #region 页数
        /// <summary>
        /// 显示指定数的列表a
        /// </summary>
        /// <param name="rscount"></param>
        /// <param name="page"></param>
        /// <param name="Css"></param>
        /// <returns></returns>
        public string SetLink(int rscount, int page,  int pagesize, string Css, string Name, string Content)
        {

            // Language 0 selects the Chinese pager text.
            return SetLink(rscount, page, pagesize, Css, Name, Content, 0);
        }
        public string SetLink(int rscount, int page, int pagesize, string Css, string Name, string Content,int language)
        {
            // Fixes the link URL to "pages" before delegating to the full overload.
            return SetLink(rscount, page, "pages", pagesize, Css, Name, Content, language);
        }
        public string SetLink(int rscount,int page,string LinkUrl,int pagesize,string Css,string Name,string str,int language)
        {
            // PageInfo renders the page links; its Language and Css are set here because ToHtml is
            // called afterwards.
            PageInfo pageinfo = new PageInfo(rscount, page,LinkUrl,pagesize);
            pageinfo.Language=language;
            pageinfo.Css = Css;           
            // Appends a pager div to the given content. For example, rscount 120 and Name " 条"
            // give "共有 120 条&nbsp;{$link_list$}" for language 0, and any non-zero language takes
            // the "Total" text instead.
            if(language==0)
                str=str+"<div class=\"pagebar\">共有 " + rscount + Name +
                    "&nbsp;{$link_list$}</div>\r\n";
            else
                str = str + "<div class=\"pagebar\">Total " + rscount + Name +
                     "&nbsp;{$link_list$}</div>\r\n";
            // The placeholder is then replaced with the link HTML from PageInfo.ToHtml.
            str=Tools.GetReplace(str, "{$link_list$}", pageinfo.ToHtml());
            return str;
        }        
        #endregion
        /// <summary>
        /// 生成框架
        /// </summary>
        /// <param name="Count"></param>
        /// <param name="Row"></param>
        /// <param name="Cell"></param>
        /// <returns></returns>
        public string CreateTable(int Count, int Row, int Cell)
        {
            // Row is the number of cells per table row and must be non-zero, or this division
            // throws DivideByZeroException.
            int pageNo = int.Parse(Tools.GetZS((Count / Row).ToString(), 0));
            int remainder = int.Parse(Tools.GetZS((Count / Row).ToString(), 1));
            // prod holds the cells left over after the complete rows are filled.
            double prod = Count % Row;
            string htmlCode = "";
            htmlCode += "<table>";
            string skinCode = "";
            // Fills Count - prod cells: i % Row == 1 opens a row and i % Row == 0 closes it. With
            // Count 7 and Row 3, prod is 1 and i runs from 1 to 6, giving two rows of three cells.
            for (int i = 1; i < Count - prod + 1; i++)
            {
                if (i % Row == 0)
                {
                    skinCode += "<td></td></tr>";
                }
                else if (i % Row == 1)
                {
                    skinCode += "<tr><td></td>";
                }
                else
                    skinCode += "<td></td>";
            }
            // The leftover cells form one last, shorter row, closed on its final cell; with Count
            // 7 and Row 3 that is a single <tr><td></td></tr>. Count 0 yields just
            // <table></table>.
            if (prod != 0)
            {
                skinCode += "<tr>";
                for (int s = 1; s < prod + 1; s++)
                {
                    if (s == prod)
                    {
                        skinCode += "<td></td></tr>";
                    }
                    else
                        skinCode += "<td></td>";
                }
            }
            htmlCode = htmlCode + skinCode + "</table>";
            return htmlCode;
        }
    }
}
