/*
 * Builds an IP-location page from the /templates/default.html template on the first, non-postback
 * request. With no "ips" query value, it looks up the caller's own address. Otherwise it uses that
 * value, resolving it through DNS first when it looks like a domain name, and refuses it if it is
 * still not an IP address. The country and city found fill the title, description, keywords and
 * result placeholders, and the markup is written straight to the response before the response is
 * ended.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using GALVATRA.Framework.Common.Utility;
using System.Net; 

namespace GetCityIP
{
    public class _Default : GALVATRAPage
    {
        /// <summary>
        /// Template loader, used once per request to read the page skeleton.
        /// </summary>
        GALVATRATemplates ybbtemplates = new GALVATRATemplates();
        public string descripit;
        public string keywords;
        protected void Page_Load(object sender, EventArgs e)
        {
            string HtmlSource = "";
            if (!Page.IsPostBack){
            HtmlSource = ybbtemplates.SiteTemplates("/templates/default.html");
            string ips="";
            // An empty string from GetQuery counts as no value, so ips stays empty and the
            // caller's own address is looked up.
            if (GetQuery("ips") != "") { ips = GetQuery("ips"); }
            if (ips == "")
            {
             IpLocation ipLocation = IPLocator.GetIpLocation(Tools.GetIPAddress());
             HtmlSource = (Tools.GetReplace(HtmlSource, "{$Title}", Tools.GetIPAddress() + ipLocation.Country + " " + ipLocation.City + "-IP地址查询"));
             HtmlSource = (Tools.GetReplace(HtmlSource, "{$descripit}", Tools.GetIPAddress() + ipLocation.Country + " " + ipLocation.City + "-IP地址查询"));
             HtmlSource = (Tools.GetReplace(HtmlSource, "{$keywords}", Tools.GetIPAddress() + ipLocation.Country + " " + ipLocation.City + "-IP地址查询"));
             HtmlSource = (Tools.GetReplace(HtmlSource, "{$IPaddress}", Tools.GetIPAddress()));
             HtmlSource = (Tools.GetReplace(HtmlSource, "{$IPaddressA}", ipLocation.Country + " " + ipLocation.City));
            }
            else
            {
             // Input matching one of the listed domain suffixes is resolved through DNS, and only
             // the first address returned is kept for the lookup; a name that does not resolve is
             // kept as typed and refused below.
             if (DataValidator.QuickValidate(ips, "(\\w+\\.(com.cn|net.cn|com|cn|net|org|mobi|tw|name|sh|com.tw|hk|travel|us|tm|in|vc|sc|mn|biz|info|org.cn|gov.cn|ac|io|com.hk|ws|cc|tv|bz|ag))", false))//判断是否为正确的域名
              {
               try
               {
                IPHostEntry hostEntry = Dns.GetHostEntry(ips);
                ips = hostEntry.AddressList.GetValue(0).ToString();
               }
               catch (Exception)
               {
                // 无法解析的域名保留原值，下面按不正确的IP提示
               }
              }
             // A typed address and a resolved one must both pass this check before any location
             // lookup is made.
             if (!DataValidator.IsIPAddress(ips))//判断是否为IP
              {
                Tools.ErrView("请输入正确的IP地址");
              }
             else
              {
               IpLocation ipLocation = IPLocator.GetIpLocation(ips);
               HtmlSource = (Tools.GetReplace(HtmlSource, "{$Title}", ips + ipLocation.Country + " " + ipLocation.City + "-IP地址查询"));
               HtmlSource = (Tools.GetReplace(HtmlSource, "{$descripit}", ips + ipLocation.Country + " " + ipLocation.City + "-IP地址查询"));
               HtmlSource = (Tools.GetReplace(HtmlSource, "{$keywords}", ips + ipLocation.Country + " " + ipLocation.City + "-IP地址查询"));
               HtmlSource = (Tools.GetReplace(HtmlSource, "{$IPaddress}", ips));
               HtmlSource = (Tools.GetReplace(HtmlSource, "{$IPaddressA}", ipLocation.Country + " " + ipLocation.City));
              }
            }

             // Response.End stops the rest of the page lifecycle once the filled template has been
             // sent.
             Response.Write(HtmlSource);
            Response.End();
            }
         }
     }
}
