/*
 * Reads network adapter settings through WMI and pairs each IP-enabled adapter's MAC address with
 * its IP addresses. GetLocalNetworkMac builds on GetMacAndIP, taking a fresh snapshot on every
 * call and returning the first adapter with an address that starts with a given prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Veldavio.Hardware
{
    public class NetCard
    {
        public class MacAndIP
        {
            public string mac { get; set; }
            public List<string> ips { get; set; }

            public MacAndIP()
            { }
            public MacAndIP(string mac, List<string> ips)
            {
                this.mac = mac;
                this.ips = ips;
            }
        }

        public static List<MacAndIP> GetMacAndIP()
        {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            var list = new List<MacAndIP>();
            foreach (ManagementObject mo in moc)
            {
                // Adapters without IP enabled are skipped, yet every management object is still
                // disposed below.
                if (mo["IPEnabled"].ToString().ToLower() == "true")
                {
                    String[] ip = (String[])(mo["IPAddress"]);
                    var mac = mo["MacAddress"].ToString();
                    list.Add(new MacAndIP(mac, ip.ToList()));
                }
                mo.Dispose();
            }
            moc.Dispose();
            mc.Dispose();
            return list;
        }

        public static MacAndIP GetLocalNetworkMac(string LocalPrefix)
        {
            var list = GetMacAndIP();
            foreach (var item in list)
            {
                foreach(var ip in item.ips)
                {
                    if (ip.StartsWith(LocalPrefix))
                    {
                        return item;
                    }
                }
            }
            // With no match the result has a null mac and null ips, which callers must handle;
            // AutoLogin.TestMac treats the null mac as empty.
            return new MacAndIP();
        }
    }
}
