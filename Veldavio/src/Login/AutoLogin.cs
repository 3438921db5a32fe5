/*
 * Identifies the current user from this machine's network adapters in two ways. GetUsername takes
 * the adapter on a 192.168 network, sends "Auth <mac>" over raw TCP to Server and Port, and
 * returns the reply text, so both properties must be set first. AuthMacLogin instead queries a
 * configured HTTP endpoint once for each IP-enabled adapter. It returns the first response that
 * parses into an AuthUser.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Configuration;
using Veldavio.Hardware;
using Veldavio.Collection;
using Newtonsoft.Json;


namespace Veldavio.Login
{
    public class AutoLogin
    {
        public string Server { get; set; }
        public int Port { get; set; }

        public string GetUsername()
        {
            var mac = NetCard.GetLocalNetworkMac("192.168");
            return TestMac(mac.mac);
        }

        /// <summary>
        /// 向服务器发送：“Auth mac地址” 信息
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        public string TestMac(string mac)
        {
            // Failures come back as strings prefixed "Error:" rather than as exceptions, so
            // callers must inspect the text to tell an error from a username.
            var name = "";
            if (!string.IsNullOrEmpty(mac))
            {
                var client = new TcpClient();
                try
                {
                    client.Connect(IPAddress.Parse(Server), Port);
                }
                catch (SocketException)
                {
                    client.Close();
                    client = null;
                }
                if (client != null)
                {
                    try
                    {
                        SendMessage(client, "Auth " + mac);
                        name = ReadResponse(client);
                    }
                    finally
                    {
                        client.Close();
                    }
                }
                else
                {
                    return "Error:未能建立远程服务器连接";
                }
            }
            else
            {
                return "Error:空MAC地址";
            }
            return name;
        }

        private void SendMessage(TcpClient client, string message)
        {
            // Text goes out as UTF-16 (Encoding.Unicode), which ReadResponse also assumes for the
            // reply.
            byte[] bytes = Encoding.Unicode.GetBytes(message);

            //获取流
            NetworkStream stream = client.GetStream();
            stream.Write(bytes, 0, bytes.Length);
        }

        private string ReadResponse(TcpClient client)
        {
            //从流中取出服务器端发送的数据，并存入byte[]中
            var bytes = new Byte[256];
            int len = 0;
            do
            {
                //Read() 从此流中将字节读入 数组 中，并返回读取的字节数。 
                len += client.GetStream().Read(bytes, len, bytes.Length - len);
                // When a read fills the buffer it doubles, e.g. from 256 to 512, so the next Read
                // has room; without this the remaining count passed to Read would be zero.
                if (len == bytes.Length) Array.Resize(ref bytes, bytes.Length * 2);
            } while (client.GetStream().DataAvailable);

            return Encoding.Unicode.GetString(bytes, 0, len);
        }

        public Entity.AuthUser AuthMacLogin()
        {
            var macIps = NetCard.GetMacAndIP();
            foreach(var mac in macIps)
            {
                var response = Net.RESTful.Get((ConfigurationManager.AppSettings["UserDetailUrl"] ?? "http://203.0.113.10:8080/api/user/detail?addr=") + mac.mac);
                try
                {
                    // The log file is overwritten for each adapter, so after the loop it holds the
                    // last response received.
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "\\user.net.log", response);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("获取用户信息出错:" + ex.Message);
                }

                // Parse failures are swallowed and a null result is ignored, so the loop moves on
                // to the next adapter's MAC.
                if (response != null && response != "")
                {
                    try
                    {
                        var authUser = JsonConvert.DeserializeObject<Entity.AuthUser>(response);
                        if (authUser != null) return authUser;
                    }
                    catch (Exception) { }
                }
            }
            // Reached only when no adapter produced a user; the message lists the adapters' MAC
            // values passed through Map and joined with ";".
            var msg = macIps.Map(f => f.mac).ToList().Join(";");
            System.Windows.Forms.MessageBox.Show("没有匹配的MAC地址：" + msg);
            return null;
        }
    }
}
