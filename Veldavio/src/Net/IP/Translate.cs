/*
 * Turns an IPv4 address held as a 32-bit unsigned number into dotted-decimal text, most
 * significant byte first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veldavio.Net.IP
{
    public class Translate
    {
        public static string Number2String(uint uip)
        {
            var iparr = new List<string>();
            //取最高1字节
            var n1 = uip / 16777216;
            iparr.Add(n1.ToString());
            //去掉最高1位
            uip = uip & 0x00FFFFFF;
            //取次高字节
            var n2 = uip / 65536;
            iparr.Add(n2.ToString());
            //去掉次高1位
            uip = uip & 0x0000FFFF;
            //取次低位字节
            var n3 = uip / 256;
            iparr.Add(n3.ToString());
            //去掉次低位
            //取最低位
            var n4 = uip & 0x000000FF;
            iparr.Add(n4.ToString());
            return string.Join(".", iparr);
        }
    }
}
