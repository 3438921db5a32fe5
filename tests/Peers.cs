/*
 * Lets a test act as an HTTP server: the constructor takes a free port and serves on a background
 * thread, the test sets Status, Reply and Headers before the call under test, then reads what was
 * recorded from the last request. Dispose closes the listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A small HTTP listener on 127.0.0.1: it records the last request and answers with the
    /// status, headers and body it is given.
    /// </summary>
    class HttpPeer : IDisposable
    {
        HttpListener listener = new HttpListener();
        public string Url { get; private set; }
        public int Status = 200;
        public string Reply = "reply";
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        public int Count;
        public string Method, Path, ContentType, Body, UserAgent;

        public HttpPeer()
        {
            // HttpListener accepts only prefixes that end with a slash.
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port; stopping the probe frees it for the
            // caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    // Blocks until a request arrives; requests are served one after another, each
                    // overwriting the recorded fields and adding 1 to Count.
                    var context = listener.GetContext();
                    var request = context.Request;
                    Method = request.HttpMethod;
                    Path = request.Url.PathAndQuery;
                    ContentType = request.ContentType;
                    UserAgent = request.UserAgent;
                    Body = new StreamReader(request.InputStream).ReadToEnd();
                    Count++;
                    context.Response.StatusCode = Status;
                    foreach (var header in Headers)
                    {
                        context.Response.Headers[header.Key] = header.Value;
                    }
                    var bytes = Encoding.UTF8.GetBytes(Reply);
                    // A reply to HEAD carries no body.
                    if (Method != "HEAD")
                    {
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        public void Dispose()
        {
            // GetContext then throws in the serving thread, which ends its loop.
            listener.Close();
        }
    }
}
