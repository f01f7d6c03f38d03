/*
 * On first load, calls getip with an empty argument, writes the ip, ip2, address and ipaddress
 * values as labelled HTML lines, then ends the response so that no page markup follows.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace GetCityIP.GetIP
{
    public class Default : GALVATRA.Framework.Web.BasicPage
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                getip("");
                Response.Write("ip是：" + ip + "<br />");
                Response.Write("ip省略后是：" + ip2 + "<br />");
                Response.Write("地址是：" + address + "<br />");
                Response.Write("ip+地址是：" + ipaddress + "<br />");
                Response.End();
            }
        }
    }
}
