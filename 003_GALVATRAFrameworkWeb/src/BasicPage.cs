using System;
using GALVATRA.Framework.Common.Utility;

namespace GALVATRA.Framework.Web{
    public class BasicPage:GALVATRAPage{
        public void getip(string ds)
        {
       
            String[] aa;
            IpLocation ipl;
            // Only an empty string falls back to the detected address; null is passed on unchanged
            // to the validator.
            if (ds == "")
            { 
                 ds = Tools.GetIPAddress();
            }
            if(!DataValidator.IsIPAddress(ds)==true)
            {
                Tools.ErrView("IP地址不正确！");
            }
            
            ip = ds;
            // The indexing below needs at least three dot-separated parts, so fewer throws
            // IndexOutOfRangeException.
            aa = Tools.GetCF(ds, '.');
            ip2 = aa[0] + "." + aa[1] + "." + aa[2] + ".***";
            ipl = IPLocator.GetIpLocation(ds);
            address = ipl.Country + " " + ipl.City;
            
            ipaddress = ds + "  " + ipl.Country + " " + ipl.City;
        }
        /// <summary>
        /// Each getip call overwrites all four fields.
        /// </summary>
        public string ip = "";
        public string ip2 = "";
        public string address = "";
        public string ipaddress = "";
    }
}
