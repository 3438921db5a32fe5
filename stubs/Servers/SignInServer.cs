// Stand-in for the sign-in server that Veldavio.Login.AutoLogin talks to; it is not the real
// server. It serves a table of users given at start, keyed by MAC address.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Veldavio.Entity;

namespace Stubs.Servers
{
    public class SignInServer
    {
        private Dictionary<string, AuthUser> users;

        public SignInServer(Dictionary<string, AuthUser> users)
        {
            this.users = new Dictionary<string, AuthUser>(users, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// On tcpPort: "Auth &lt;mac&gt;" in UTF-16, answered with the user's name in UTF-16 (nothing
        /// for an unknown MAC). On httpPort: GET /api/user/detail?addr=&lt;mac&gt;, answered with the
        /// user as JSON, or "null".
        /// </summary>
        public void Start(int tcpPort, int httpPort)
        {
            Listener.Start(tcpPort, ServeAuth);
            Listener.Start(httpPort, ServeDetail);
        }

        private void ServeAuth(NetworkStream stream)
        {
            var bytes = new byte[256];
            int len = 0;
            do
            {
                len += stream.Read(bytes, len, bytes.Length - len);
            } while (stream.DataAvailable);
            string message = Encoding.Unicode.GetString(bytes, 0, len);
            AuthUser user;
            if (message.StartsWith("Auth ") && users.TryGetValue(message.Substring(5).Trim(), out user))
            {
                var answer = Encoding.Unicode.GetBytes(user.username ?? "");
                stream.Write(answer, 0, answer.Length);
            }
        }

        private void ServeDetail(NetworkStream stream)
        {
            var request = HttpRequest.Read(stream);
            const string prefix = "/api/user/detail?addr=";
            if (request.Method != "GET" || !request.Path.StartsWith(prefix))
            {
                HttpRequest.Reply(stream, 404, "");
                return;
            }
            AuthUser user;
            users.TryGetValue(Uri.UnescapeDataString(request.Path.Substring(prefix.Length)), out user);
            HttpRequest.Reply(stream, 200, JsonConvert.SerializeObject(user));
        }
    }
}
