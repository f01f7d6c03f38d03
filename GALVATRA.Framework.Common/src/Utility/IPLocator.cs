/*
 * Looks up the country and city of an IPv4 address in a text table that is loaded once from
 * App_Data and then kept in a static list. Each address and each range bound is turned into an
 * unsigned number, so a range test takes two comparisons. Rows are scanned in file order, and the
 * first match wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// IP地址所在地
    /// </summary>
    public class IpLocation
    {
        /// <summary>
        /// These defaults are returned when no row covers the address.
        /// </summary>
        public string Country = "未知国家";
        public string City = "未知地区";
    }
    /// <summary>
    /// IP地址查询，数据取自站点的 /App_Data/ipdata.txt：每行 起始IP 结束IP 国家 城市
    /// </summary>
    public class IPLocator
    {
        private static List<string[]> _rows;

        /// <summary>
        /// 取得IP所在地，不在任何范围内时为未知
        /// </summary>
        public static IpLocation GetIpLocation(string ip)
        {
            // Loading needs HttpContext.Current to map the path. The list is assigned only once it
            // is complete, so two first calls at the same moment at worst both load it.
            if (_rows == null)
            {
                List<string[]> rows = new List<string[]>();
                foreach (string line in File.ReadAllLines(Tools.GetMapPath("/App_Data/ipdata.txt"), Encoding.UTF8))
                {
                    string[] row = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    // Lines without exactly four fields are dropped, which includes blank lines
                    // and any line whose country or city contains a space.
                    if (row.Length == 4) rows.Add(row);
                }
                _rows = rows;
            }
            uint number = ToNumber(ip);
            IpLocation location = new IpLocation();
            foreach (string[] row in _rows)
            {
                // Both bounds are inclusive and are parsed again on every comparison.
                if (number >= ToNumber(row[0]) && number <= ToNumber(row[1]))
                {
                    location.Country = row[2];
                    location.City = row[3];
                    break;
                }
            }
            return location;
        }
        private static uint ToNumber(string ip)
        {
            uint number = 0;
            foreach (string part in Tools.GetCF(ip, '.'))
                number = number * 256 + uint.Parse(part);
            return number;
        }
    }
}
