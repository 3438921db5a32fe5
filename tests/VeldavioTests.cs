/*
 * Exercises the Veldavio helper library through xUnit facts covering string and number helpers,
 * base conversion, JSON and IP formatting, HTTP and TCP calls, clipboard data objects, a list view
 * control and entity helpers. Each network fact opens its own loopback HttpPeer or TcpListener and
 * disposes or stops it, so the facts share no state. A URL-encoded form post runs in a separate
 * AppDomain: PostFormElsewhere puts the URL and form into that domain's data slots, PostForm reads
 * them there and stores the reply, and the caller reads it back before unloading the domain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Veldavio;
using Veldavio.Math;
using Veldavio.Net;
using Veldavio.Product.IxneRen;
using Xunit;

namespace Tests
{
    public class VeldavioTests
    {
        [Fact]
        public void Helpers_IsEmptyConcatInNotIn()
        {
            Assert.True(" ".IsEmpty());
            Assert.True(((string)null).IsEmpty());
            Assert.True(common.IsEmpty(new StringBuilder("  ")));
            Assert.False(common.IsEmpty(0));
            // The null and the whitespace-only argument are left out, so only "a" and 5 are joined
            // by the separator.
            Assert.Equal("a-5", common.Concat("-", "a", null, " ", 5));
            // The split-string form does not trim, the list form does.
            Assert.False("b".In("a, b", ','));
            // Matching ignores case; the split-string form still finds "B" when the list has no
            // spaces after its commas.
            Assert.True("B".In("a,b", ','));
            Assert.True("b".NotIn("a, b", ','));
            // The list form trims both the value and each entry before comparing, so " B " matches
            // " b".
            Assert.True(" B ".In(new List<string> { "a", " b" }));
            Assert.False("b".NotIn(new List<string> { "b " }));
        }

        [Fact]
        public void Helpers_FormatDateMd5ControlCharacters()
        {
            // Ordinal suffixes are dropped and the result is yyyy-MM-dd; text with no date gives
            // an empty string.
            Assert.Equal("2015-03-21", "21st March 2015".FormatDate());
            Assert.Equal("2015-03-03", "3rd March 2015".FormatDate());
            Assert.Equal("2015-03-12", "12th March 2015".FormatDate());
            Assert.Equal("", "no date".FormatDate());
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".MakeMD5());
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "ABC".MakeMD5(true));
            Assert.NotEqual("abc".MakeMD5(), "ABC".MakeMD5());
            // Byte 9 (tab) counts as a control character, but 32 (space) and 127 do not.
            Assert.True(new byte[] { 65, 9 }.IsConatainsControlCharacter());
            Assert.False(new byte[] { 32, 127 }.IsConatainsControlCharacter());
        }

        [Fact]
        public void NumberBase_62And36()
        {
            // The digits run so that "z" is 61; "zz" is 61*62+61 = 3843.
            Assert.Equal("10", NumberBaseConvertor.Base10TOBase62(62));
            Assert.Equal("z", NumberBaseConvertor.Base10TOBase62(61));
            Assert.Equal(3843, NumberBaseConvertor.Base62TOBase10("zz"));
            // Round-trips the largest long to show the conversion does not overflow at the top of
            // the range.
            Assert.Equal(long.MaxValue, NumberBaseConvertor.Base62TOBase10(NumberBaseConvertor.Base10TOBase62(long.MaxValue)));
            Assert.Equal("1y2p0ij32e8e7", NumberBaseConvertor.Base10TOBase36(long.MaxValue));
            Assert.Equal(36, NumberBaseConvertor.Base36TOBase10("10"));
            Assert.Equal(long.MaxValue, NumberBaseConvertor.Base36TOBase10("1y2p0ij32e8e7"));
        }

        [Fact]
        public void Json_RoundTrip_AndIpNumber()
        {
            var json = Veldavio.IO.Stream.ToJson(new TeacherEntity { id = 7, name = "Wang" });
            // Properties are written in declaration order with no whitespace.
            Assert.Equal("{\"id\":7,\"name\":\"Wang\"}", json);
            // ToObject returns object, so the result is cast back to the requested type.
            Assert.Equal("Wang", ((TeacherEntity)Veldavio.IO.Stream.ToObject(json, typeof(TeacherEntity))).name);
            Assert.Equal("1.2.3.4", Veldavio.Net.IP.Translate.Number2String(0x01020304));
            // 0xFF0000FF is a uint above int.MaxValue; the highest byte is written first.
            Assert.Equal("255.0.0.255", Veldavio.Net.IP.Translate.Number2String(0xFF0000FF));
        }

        /// <summary>
        /// Under Mono, System.Web's HttpUtility puts the web configuration system in place of the
        /// process's, after which appSettings read empty; so the form post runs in its own domain.
        /// </summary>
        static string PostFormElsewhere(string url, Dictionary<string, string> form)
        {
            // The new domain reuses the current setup information, so it resolves the same
            // assemblies and configuration file.
            var domain = AppDomain.CreateDomain("form", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("url", url);
                domain.SetData("form", form);
                // PostForm is static, so no instance has to cross the domain boundary; an
                // exception it throws surfaces here and the finally block still unloads the
                // domain.
                domain.DoCallBack(PostForm);
                return (string)domain.GetData("reply");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static void PostForm()
        {
            var domain = AppDomain.CurrentDomain;
            // Runs inside the separate domain and reads its inputs only from that domain's data
            // slots, so it works only when called through PostFormElsewhere.
            domain.SetData("reply", RESTful.Post((string)domain.GetData("url"), false, (Dictionary<string, string>)domain.GetData("form")));
        }

        [Fact]
        public void RESTful_SendsEachMethod()
        {
            using (var peer = new HttpPeer())
            {
                // The peer's Url ends with a slash, so relative paths are appended directly.
                Assert.Equal("reply", RESTful.Get(peer.Url + "items?id=1"));
                Assert.Equal("GET /items?id=1", peer.Method + " " + peer.Path);

                var form = new Dictionary<string, string> { { "a", "x y" }, { "b", "1&2" } };
                Assert.Equal("reply", PostFormElsewhere(peer.Url, form));
                Assert.Equal("application/x-www-form-urlencoded", peer.ContentType);
                // URL encoding turns the space into "+" and the ampersand into "%26".
                Assert.Equal("a=x+y&b=1%262", peer.Body);
                // With the second argument true, the same form is sent as a JSON body instead.
                RESTful.Post(peer.Url, true, form);
                Assert.Equal("application/json {\"a\":\"x y\",\"b\":\"1&2\"}", peer.ContentType + " " + peer.Body);

                RESTful.PostJson(peer.Url, "{\"k\":1}");
                Assert.Equal("POST {\"k\":1}", peer.Method + " " + peer.Body);
                RESTful.PutJson(peer.Url + "items/1", "{\"k\":2}");
                Assert.Equal("PUT /items/1 {\"k\":2}", peer.Method + " " + peer.Path + " " + peer.Body);
                // Delete returns "OK" rather than the peer's body text.
                Assert.Equal("OK", RESTful.Delete(peer.Url + "items/1"));
                Assert.Equal("DELETE", peer.Method);

                peer.Status = 500;
                // Once the peer answers with status 500, Get throws a WebException instead of
                // returning a body.
                Assert.Throws<WebException>(() => RESTful.Get(peer.Url));
            }
        }

        [Fact]
        public void Download_SimpleAndWithWget()
        {
            using (var peer = new HttpPeer())
            {
                Assert.Equal("reply", Encoding.UTF8.GetString(Download.SimpleDownloadData(peer.Url)));
                Assert.Equal("reply", Download.SimpleDownloadString(peer.Url));
                var file = Path.GetTempFileName();
                Download.SimpleDownloadFile(peer.Url, file);
                Assert.Equal("reply", File.ReadAllText(file));

                File.Delete(file);
                Assert.True(Download.LikeBrowserWithWget(peer.Url + "page", file));
                Assert.Equal("reply", File.ReadAllText(file));
                Assert.Equal("/page Mozilla/5.0", peer.Path + " " + peer.UserAgent);
                int count = peer.Count;
                Assert.True(Download.LikeBrowserWithWget(peer.Url + "again", file));
                // The second download still returns true although the peer's request count has not
                // changed.
                Assert.Equal(count, peer.Count);
            }
        }

        [Fact]
        public void Tcp_SendsTheCommand_OrGivesTheError()
        {
            // Port 0 lets the system pick a free port, which is read back on the next lines.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var bytes = new byte[512];
                    var stream = client.GetStream();
                    // The server reads once, up to 512 bytes, decodes UTF-16 and echoes the text
                    // with a "done:" prefix, so the command must be sent in UTF-16 and arrive in
                    // one read.
                    var reply = Encoding.Unicode.GetBytes("done:" + Encoding.Unicode.GetString(bytes, 0, stream.Read(bytes, 0, bytes.Length)));
                    stream.Write(reply, 0, reply.Length);
                }
            }) { IsBackground = true }.Start();
            Assert.Equal("done:run", Tcp.SendTcpCommand("127.0.0.1", port, "run", true));
            listener.Stop();
            // With no listener on the port, SendTcpCommand returns error text instead of throwing.
            Assert.NotEqual("", Tcp.SendTcpCommand("127.0.0.1", HttpPeer.FreePort(), "run", true));
        }

        [Fact]
        public void FileType_FromDispositionTypeOrPath()
        {
            using (var peer = new HttpPeer())
            {
                peer.Headers["Content-Disposition"] = "attachment; filename=report.pdf";
                // A filename in Content-Disposition is used as given.
                Assert.Equal("report.pdf", Veldavio.Web.FileType.GetExtension(peer.Url + "get").Filename);
                peer.Headers.Clear();
                peer.Headers["Content-Type"] = "application/pdf";
                Assert.Equal(".pdf", Veldavio.Web.FileType.GetExtension(peer.Url + "get").FileType);
                peer.Headers["Content-Type"] = "image/png";
                Assert.Equal(".png", Veldavio.Web.FileType.GetExtension(peer.Url + "get").FileType);
                peer.Headers["Content-Type"] = "application/octet-stream";
                // Content types without a known extension map to an empty string.
                Assert.Equal("", Veldavio.Web.FileType.GetExtension(peer.Url + "get").FileType);
                peer.Headers.Clear();
                // With no headers, the filename comes from the last path segment, without the
                // query string.
                Assert.Equal("data.csv", Veldavio.Web.FileType.GetExtension(peer.Url + "files/data.csv?x=1").Filename);
            }
            // Addresses that are not HTTP return a fixed message instead of a result.
            Assert.Equal("不是合法的地址", Veldavio.Web.FileType.GetExtension("ftp://127.0.0.1/a.txt").Message);
        }

        [Fact]
        public void Clipboard_ReadsTextAndHtml()
        {
            // The string is trimmed, including the trailing newline.
            Assert.Equal("text", Veldavio.Windows.Clipboard.GetStringObject(new DataObject(DataFormats.StringFormat, "  text \n")));
            var html = new DataObject();
            html.SetData(DataFormats.Html, new MemoryStream(Encoding.UTF8.GetBytes(" <b>粗</b> ")));
            Assert.Equal("<b>粗</b>", Veldavio.Windows.Clipboard.GetHtmlObject(html));
            Assert.Equal("<i>斜</i>", Veldavio.Windows.Clipboard.GetHtmlObject(new DataObject(DataFormats.Html, " <i>斜</i> ")));
            // A data object without the requested format yields an empty string in both readers.
            Assert.Equal("", Veldavio.Windows.Clipboard.GetHtmlObject(new DataObject(DataFormats.StringFormat, "text")));
            Assert.Equal("", Veldavio.Windows.Clipboard.GetStringObject(html));
        }

        [Fact]
        public void NFListView_FindsItemsAndSubItemsByName()
        {
            var view = new Veldavio.Controls.NFListView();
            view.Columns.Add("Name");
            view.Columns.Add("Size");
            view.Items.Add(new ListViewItem(new[] { "Readme", "1 KB" }));
            view.Items.Add(new ListViewItem(new[] { "Data", "2 KB" }));
            // Item and column lookups ignore case: "readme" finds "Readme" and "SIZE" finds the
            // "Size" column.
            var item = view.GetItem("readme");
            Assert.Equal("1 KB", view.GetSubItemText(item, "SIZE"));
            view.SetSubItemText(item, "size", "3 KB");
            // The "Size" column is the second one, so its sub-item sits at index 1.
            Assert.Equal("3 KB", item.SubItems[1].Text);
            Assert.Equal("", view.GetSubItemText(item, "Owner"));
            view.RemoveItem("DATA");
            Assert.Equal(new[] { "Readme" }, view.Items.Cast<ListViewItem>().Select(i => i.Text));
        }

        [Fact]
        public void Teacher_ParsesPairs_AndFriendlyNameFallsBack()
        {
            // Each bracketed pair is id and name; the space after the comma is trimmed, and text
            // without brackets gives an empty list.
            var list = Teacher.getTeacher("[12, Li Ming][7,Wang]");
            Assert.Equal(new[] { "12 Li Ming", "7 Wang" }, list.Select(t => t.id + " " + t.name));
            Assert.Empty(Teacher.getTeacher("no teacher"));

            var user = new Veldavio.Entity.AuthUser { userId = "u1", email = "e@x", username = "user", nickname = "nick" };
            // FriendlyName tries nickname, username, email and userId in turn, skipping null or
            // empty values, and returns an empty string when all are unset.
            Assert.Equal("nick", user.FriendlyName());
            user.nickname = "";
            Assert.Equal("user", user.FriendlyName());
            user.username = null;
            Assert.Equal("e@x", user.FriendlyName());
            user.email = "";
            Assert.Equal("u1", user.FriendlyName());
            Assert.Equal("", new Veldavio.Entity.AuthUser().FriendlyName());
        }
    }
}
