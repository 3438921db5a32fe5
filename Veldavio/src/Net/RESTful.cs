/*
 * Wraps HttpWebRequest for one-shot REST calls. Get, Post, PostJson and PutJson each build a
 * request, write a body where there is one, then read the whole response body back as a string;
 * Delete returns only the name of the status code. No method catches exceptions, so a failed
 * connection or a status that the framework treats as an error reaches the caller as a
 * WebException. Each call builds its own request, and the methods share no state.
 */
using System;
using System.Net;
using System.IO;
using System.Text;

namespace Veldavio.Net
{
    /// <summary>
    /// 简易版的RESTful调用
    /// </summary>
    public class RESTful
    {
        /// <summary>
        /// 通过Get方式调用RESTful接口
        /// </summary>
        /// <param name="url">RESTful完整地址</param>
        /// <returns></returns>
        public static string Get(string url)
        {
            string result = "";
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // Disposing the response closes its stream, so the reader below needs no disposal of
            // its own.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                // StreamReader decodes as UTF-8 by default, with byte-order-mark detection,
                // whatever charset the server names in Content-Type.
                StreamReader reader = new StreamReader(response.GetResponseStream());
                result = reader.ReadToEnd();
            }
            return result;
        }

        /// <summary>
        /// 加入POST方式,支持form-data,和json格式提交数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        public static string Post(string url, bool AsJson, System.Collections.Generic.Dictionary<string, string> dict)
        {
            string result = "";
            // new Uri throws UriFormatException for a relative or malformed address before any
            // request is made.
            Uri uri = new Uri(url);
            // 请求RESTful服务器url
            HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "POST";
            // json方式提交数据
            if (AsJson)
            {
                // 请求数据格式
                request.ContentType = "application/json";
                // The JSON body is whatever Veldavio.IO.Stream.ToJson returns for the dictionary,
                // written through a StreamWriter, whose default encoding is UTF-8 without a
                // byte-order mark.
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                {
                    // 请求的参数,json字符串
                    string json = Veldavio.IO.Stream.ToJson(dict);
                    writer.Write(json);
                    writer.Flush();
                    writer.Close();
                }
            }
            else
            {
                request.ContentType = "application/x-www-form-urlencoded";
                // 拼装参数字符串
                var sb = new StringBuilder();
                // Pairs are joined with & in the dictionary's enumeration order; a null dict
                // throws at this loop.
                foreach (var item in dict)
                {
                    if (sb.Length > 0) sb.Append("&");
                    // Only values are URL-encoded and keys go in as they are; UrlEncode turns a
                    // space into + and & into %26, so {a: "x y", b: "1&2"} becomes a=x+y&b=1%262.
                    sb.Append(item.Key + "=" + System.Web.HttpUtility.UrlEncode(item.Value));
                }
                // 将URL编码后的字符串转化为“UTF-8”编码的字符串
                var buf = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
                // ContentLength is the UTF-8 byte count, not the character count, and must match
                // what is written below.
                request.ContentLength = buf.Length;
                // 写入Post调用参数
                using (Stream stream = request.GetRequestStream())
                {
                    // 向服务器写入数据
                    stream.Write(buf, 0, buf.Length);
                    stream.Flush();
                    stream.Close();
                }
            }
            // 打开连接,获得响应
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                // 读取反馈数据
                StreamReader reader = new StreamReader(response.GetResponseStream());
                // 写入接受数据的变量中
                result = reader.ReadToEnd();
            }
            return result;
        }


        /// <summary>
        /// 以POST方式提交json格式数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string PostJson(string url, string json)
        {
            string result = "";
            Uri uri = new Uri(url);
            // 请求RESTful服务器url
            HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "POST";
            // json方式提交数据
            // 请求数据格式
            request.ContentType = "application/json";
            // The caller's json text is sent verbatim; nothing checks that it is valid JSON.
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(json);
                writer.Flush();
                writer.Close();
            }
            // 打开连接,获得响应
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                // 读取反馈数据
                StreamReader reader = new StreamReader(response.GetResponseStream());
                // 写入接受数据的变量中
                result = reader.ReadToEnd();
            }
            return result;
        }
        /// <summary>
        /// Same steps as PostJson, but with the PUT method, returning the response body as text.
        /// </summary>
        public static string PutJson(string url, string json)
        {
            string result = "";
            Uri uri = new Uri(url);
            // 请求RESTful服务器url
            HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
            request.Method = "PUT";
            // json方式提交数据
            // 请求数据格式
            request.ContentType = "application/json";
            using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(json);
                writer.Flush();
                writer.Close();
            }
            // 打开连接,获得响应
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                // 读取反馈数据
                StreamReader reader = new StreamReader(response.GetResponseStream());
                // 写入接受数据的变量中
                result = reader.ReadToEnd();
            }
            return result;
        }

        /// <summary>
        /// 删除一个URL资源
        /// </summary>
        /// <param name="url">资源位置</param>
        /// <returns></returns>
        public static string Delete(string url)
        {
            Uri uri = new Uri(url);

            // Create the web request
            WebRequest request = WebRequest.Create(uri);
            request.Method = "DELETE";
            request.ContentType = "*/*";
            HttpStatusCode code = HttpStatusCode.OK;
            // This is a direct cast rather than the as-casts above, so a non-HTTP response throws
            // InvalidCastException here instead of yielding null.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                code = response.StatusCode;
            }
            // Returns the HttpStatusCode enum name rather than its number: 200 gives "OK" and 204
            // gives "NoContent". Statuses that make GetResponse throw never reach this line.
            return code.ToString();
        }

    }
}
