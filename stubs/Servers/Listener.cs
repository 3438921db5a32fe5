// Part of the stand-in servers (see Program.cs): a TCP listener on 127.0.0.1 only, and the little
// of HTTP/1.1 that the stand-ins speak (one request per connection, the body by Content-Length).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.Servers
{
    public static class Listener
    {
        /// <summary>
        /// Serves each connection on its own thread-pool thread and closes it afterwards.
        /// </summary>
        public static void Start(int port, Action<NetworkStream> serve)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        using (client)
                        {
                            try
                            {
                                serve(client.GetStream());
                            }
                            catch (IOException)
                            {
                            }
                        }
                    });
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }
    }

    public class HttpRequest
    {
        public string Method { get; set; }
        public string Path { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public byte[] Body { get; set; }

        public string Header(string name)
        {
            string value;
            return Headers.TryGetValue(name, out value) ? value : "";
        }

        public static HttpRequest Read(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new IOException("The connection closed inside the request head");
                head.Append((char)b);
            }
            var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var request = new HttpRequest();
            var first = lines[0].Split(' ');
            request.Method = first[0];
            request.Path = first[1];
            request.Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                request.Headers[lines[i].Substring(0, colon)] = lines[i].Substring(colon + 1).Trim();
            }
            if (request.Header("Expect").ToLower() == "100-continue")
            {
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            }
            // A body sent with Transfer-Encoding: chunked has no Content-Length and is read here
            // as empty, where an HTTP/1.1 server must accept chunked bodies.
            int length = request.Header("Content-Length") == "" ? 0 : int.Parse(request.Header("Content-Length"));
            request.Body = new byte[length];
            for (int read = 0; read < length; )
            {
                int n = stream.Read(request.Body, read, length - read);
                if (n == 0) throw new IOException("The connection closed inside the request body");
                read += n;
            }
            return request;
        }

        public static void Reply(Stream stream, int status, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            // Each status but 200 gets the reason phrase "Refused", where HTTP uses a phrase per
            // status, such as Forbidden for 403; clients that read only the number see no
            // difference.
            Write(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Refused") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(bytes, 0, bytes.Length);
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
