// Stand-in for Windows WMI (System.Management), which Mono does not implement. It holds only what
// Veldavio.Hardware.NetCard calls, and answers Win32_NetworkAdapterConfiguration from this
// machine's network interfaces.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// One instance per adapter, loopback left out: IPEnabled, IPAddress (the IPv4 addresses)
        /// and MacAddress ("00:1A:2B:3C:4D:5E").
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            if (path != "Win32_NetworkAdapterConfiguration")
            {
                throw new NotSupportedException("The stand-in knows only Win32_NetworkAdapterConfiguration, not " + path);
            }
            var instances = new ManagementObjectCollection();
            foreach (var card in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (card.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                var ips = card.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Select(a => a.Address.ToString()).ToArray();
                var mac = card.GetPhysicalAddress().GetAddressBytes();
                var instance = new ManagementObject();
                instance.properties["IPEnabled"] = ips.Length > 0;
                instance.properties["IPAddress"] = ips.Length > 0 ? ips : null;
                instance.properties["MacAddress"] = mac.Length > 0 ? string.Join(":", mac.Select(b => b.ToString("X2"))) : null;
                instances.Add(instance);
            }
            return instances;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Holds no handles, so Dispose has nothing to release.
    /// </summary>
    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        internal Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string name]
        {
            get { return properties[name]; }
        }

        public void Dispose()
        {
        }
    }
}
