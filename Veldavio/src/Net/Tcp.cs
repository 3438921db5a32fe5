/*
 * Sends one UTF-16 text message over a new TCP connection and can read a single reply.
 * SendTcpCommand connects and calls Send, then calls GetReturn only if sending succeeded. An
 * exception in any step comes back as its message in place of the result, so an error looks like
 * reply text to the caller.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Veldavio.Net
{
    public class Tcp
    {
        public static string SendTcpCommand(string server, int port, string msg, bool hasReturn)
        {
            var result = "";
            var client = new TcpClient();
            try
            {
                client.Connect(IPAddress.Parse(server), port);
                NetworkStream stream = client.GetStream();
                result = Send(stream, msg);
                // Send returns an empty string on success, so a non-empty result is an error
                // message and no reply is read.
                if (hasReturn && result == "")
                {
                    result = GetReturn(stream);
                }
                stream.Close();
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            finally
            {
                client.Close();
            }
            return result;
        }

        public static string Send(NetworkStream stream, string msg)
        {
            try
            {
                byte[] bytes = Encoding.Unicode.GetBytes(msg);
                stream.Write(bytes, 0, bytes.Length);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static string GetReturn(NetworkStream stream)
        {
            try
            {
                var bytes = new byte[512];
                // This is one Read of at most 512 bytes, i.e. up to 256 UTF-16 characters;
                // anything beyond that is left unread.
                var len = stream.Read(bytes, 0, bytes.Length);
                return Encoding.Unicode.GetString(bytes, 0, len);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
