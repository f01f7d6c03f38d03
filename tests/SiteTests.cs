using System;
using System.Net;
using System.Text;
using GALVATRA.Framework.Common.Utility;
using Xunit;

namespace GALVATRA.Tests
{
    /// <summary>
    /// 两个页面经 nginx 与 fastcgi-mono-server4 访问
    /// </summary>
    public class SiteTests
    {
        static string Get(string path)
        {
            // The page is decoded as UTF-8 so that Chinese text compares correctly.
            return new WebClient { Encoding = Encoding.UTF8 }.DownloadString(Site.Url + path);
        }

        [Fact]
        public void LookupPageFillsTheTemplateForTheCaller()
        {
            string page = Get("/Default.aspx");
            // With no ips parameter, the caller's own address is looked up and placed in the
            // title, the description meta tag and the body.
            Assert.Contains("<title>127.0.0.1本机地址 本地环回-IP地址查询</title>", page);
            Assert.Contains("content=\"127.0.0.1本机地址 本地环回-IP地址查询\"", page);
            Assert.Contains("IP地址：127.0.0.1<", page);
            Assert.Contains("所在地：本机地址 本地环回<", page);
            // The footer carries BasicField.SystemVersion and the DBOption value in parentheses.
            Assert.Contains(", Powered By GALVATRA.Framework 1.0 (MSSQL2005)", page);
        }

        [Fact]
        public void LookupPageForAnAddressOrADomain()
        {
            string page = Get("/Default.aspx?ips=8.8.8.8");
            Assert.Contains("<title>8.8.8.8美国 加利福尼亚州-IP地址查询</title>", page);
            Assert.Contains("所在地：美国 加利福尼亚州<", page);
            // An address that no row covers shows the IpLocation defaults.
            Assert.Contains("所在地：未知国家 未知地区<", Get("/Default.aspx?ips=9.9.9.9"));
            // A domain is resolved first, and the address it resolves to is then looked up.
            page = Get("/Default.aspx?ips=getcityip.example.com");
            Assert.Contains("IP地址：127.0.0.2<", page);
            Assert.Contains("所在地：本机地址 本地环回<", page);
        }

        [Fact]
        public void LookupPageRefusesABadAddress()
        {
            // Letters, an octet above 255 and a name that does not resolve all give only the
            // refusal text.
            Assert.Equal("请输入正确的IP地址", Get("/Default.aspx?ips=abc"));
            Assert.Equal("请输入正确的IP地址", Get("/Default.aspx?ips=8.8.8.256"));
            Assert.Equal("请输入正确的IP地址", Get("/Default.aspx?ips=nosuch.example.com"));
        }

        [Fact]
        public void MyIPPage()
        {
            // The short form masks the last octet, and the combined form joins the address and the
            // place with two spaces.
            Assert.Equal("ip是：127.0.0.1<br />ip省略后是：127.0.0.***<br />地址是：本机地址 本地环回<br />ip+地址是：127.0.0.1  本机地址 本地环回<br />", Get("/GetIP/Default.aspx"));
        }

        [Fact]
        public void GetipForAnAddressOrABadOne()
        {
            Site.Run(p =>
            {
                // getip fills ip2 and ipaddress on the page instead of returning them.
                p.getip("114.114.114.114");
                Assert.Equal("114.114.114.***", p.ip2);
                Assert.Equal("114.114.114.114  中国 江苏省南京市", p.ipaddress);
            });
            // The refusal text is still written even though the request goes on.
            Assert.Equal("IP地址不正确！", Site.Run(p =>
            {
                // 站点中 ErrView 结束请求；这里请求不会中止，后面的取段会越界
                Assert.Throws<IndexOutOfRangeException>(() => p.getip("1.2"));
            }));
        }

        [Fact]
        public void RangeEdges()
        {
            Site.Run(p =>
            {
                // Range bounds are inclusive: .0 and .255 of the range match, while the addresses
                // just outside it do not.
                Assert.Equal("美国", IPLocator.GetIpLocation("8.8.8.0").Country);
                Assert.Equal("加利福尼亚州", IPLocator.GetIpLocation("8.8.8.255").City);
                Assert.Equal("未知国家", IPLocator.GetIpLocation("8.8.7.255").Country);
                Assert.Equal("未知地区", IPLocator.GetIpLocation("8.8.9.0").City);
                // The same holds at the top edge of a private range.
                Assert.Equal("局域网", IPLocator.GetIpLocation("172.31.255.255").Country);
                Assert.Equal("未知国家", IPLocator.GetIpLocation("172.32.0.0").Country);
            });
        }
    }
}
