using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Veldavio.Vendor.Ali
{
    public class OSS
    {
        /// <summary>
        /// Uploads the file as OSS PutObject: PUT /path on the host Bucket.endpoint, signed with
        /// HMAC-SHA1 keyed with the secret. The endpoint is the appSettings key OssEndpoint. A
        /// refused upload throws WebException.
        /// </summary>
        public static void UploadFile(string file, string AccessKey, string Secrect, string Bucket, string path)
        {
            string endpoint = ConfigurationManager.AppSettings["OssEndpoint"] ?? "oss-cn-hangzhou.aliyuncs.com";
            string contentType = "application/octet-stream";
            DateTime now = DateTime.UtcNow;
            // Content-MD5 is left empty, so the signed text has an empty line in its place.
            string signed = "PUT\n\n" + contentType + "\n" + now.ToString("r") + "\n/" + Bucket + "/" + path;
            string signature;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(Secrect)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signed)));
            }
            byte[] body = File.ReadAllBytes(file);

            HttpWebRequest request = WebRequest.Create("http://" + endpoint + "/" + path) as HttpWebRequest;
            request.Method = "PUT";
            // The connection goes to the endpoint; the bucket is named by the Host header.
            request.Host = Bucket + "." + endpoint;
            request.Date = now;
            request.ContentType = contentType;
            request.Headers["Authorization"] = "OSS " + AccessKey + ":" + signature;
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (request.GetResponse())
            {
            }
        }
    }
}
