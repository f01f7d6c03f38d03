/*
 * Takes an IP string, or the request's address when it is empty, checks that it is a valid IP, and
 * fills the four public fields with the raw IP, a masked form, its country and city, and both
 * together.
 */
using System;
using GALVATRA.Framework.Common.Utility;

namespace GALVATRA.Framework.Web{
    public class BasicPage:GALVATRAPage{
        public void getip(string ipValue)
        {
       
            String[] parts;
            IpLocation ipLocation;
            // Only the empty string triggers the lookup; a null argument skips it.
            if (ipValue == "")
            { 
                 ipValue = Tools.GetIPAddress();
            }
            if(!DataValidator.IsIPAddress(ipValue))
            {
                Tools.ErrView("IP地址不正确！");
            }
            
            ip = ipValue;
            // The indexing below needs at least three dot-separated parts, so fewer throws
            // IndexOutOfRangeException.
            parts = Tools.GetCF(ipValue, '.');
            ip2 = parts[0] + "." + parts[1] + "." + parts[2] + ".***";
            ipLocation = IPLocator.GetIpLocation(ipValue);
            address = ipLocation.Country + " " + ipLocation.City;
            
            ipaddress = ipValue + "  " + ipLocation.Country + " " + ipLocation.City;
        }
        public string ip = "";
        public string ip2 = "";
        public string address = "";
        public string ipaddress = "";
    }
}
