// Stand-in for Aliyun OSS, a small working replacement for PutObject only: it checks each PUT's
// signature as OSS does and stores the body under <folder>/<bucket>/<path>.
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Stubs.Servers
{
    public class OssServer
    {
        private string accessKey;
        private string secret;
        private string folder;

        public OssServer(string accessKey, string secret, string folder)
        {
            this.accessKey = accessKey;
            this.secret = secret;
            this.folder = folder;
        }

        public void Start(int port)
        {
            Listener.Start(port, Serve);
        }

        private void Serve(NetworkStream stream)
        {
            var request = HttpRequest.Read(stream);
            if (request.Method != "PUT")
            {
                HttpRequest.Reply(stream, 405, "Only PutObject is served");
                return;
            }
            // The bucket is the first label of the Host header, "<bucket>.<endpoint>".
            string host = request.Header("Host");
            string bucket = host.Substring(0, host.IndexOf('.'));
            string path = Uri.UnescapeDataString(request.Path.TrimStart('/'));
            // The string to sign leaves out the x-oss- headers that OSS signs between Date and the
            // resource, so a request carrying such headers is refused here though OSS would accept
            // it.
            string signed = "PUT\n" + request.Header("Content-MD5") + "\n" + request.Header("Content-Type") + "\n"
                + request.Header("Date") + "\n/" + bucket + "/" + path;
            string signature;
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed)));
            }
            if (request.Header("Authorization") != "OSS " + accessKey + ":" + signature)
            {
                HttpRequest.Reply(stream, 403, "SignatureDoesNotMatch");
                return;
            }
            string file = Path.Combine(folder, bucket, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, request.Body);
            HttpRequest.Reply(stream, 200, "");
        }
    }
}
