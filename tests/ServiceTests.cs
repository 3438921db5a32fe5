using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Stubs.Servers;
using Veldavio.Entity;
using Veldavio.Hardware;
using Veldavio.Login;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Network cards through the WMI stand-in, and the jobs that talk to the stand-in servers at
    /// the ports that App.config names.
    /// </summary>
    public class ServiceTests
    {
        const int AuthPort = 18080;
        static readonly string OssFolder = Path.Combine(Path.GetTempPath(), "oss-stand-in");
        /// <summary>
        /// Static field initializers run before the static constructor's body, so Mac is known when
        /// the user table is built.
        /// </summary>
        static readonly string Mac = NetCard.GetMacAndIP().First().mac;
        /// <summary>
        /// 200 characters are 400 bytes in UTF-16, more than the first read buffer named in
        /// TestMac_AnswersTheUsersName.
        /// </summary>
        static readonly string LongName = new string('n', 200);

        static ServiceTests()
        {
            var users = new Dictionary<string, AuthUser> { { Mac, new AuthUser { userId = "7", username = "ada", email = "ada@example.org" } }, { "00:00:00:00:00:01", new AuthUser { username = LongName } } };
            new SignInServer(users).Start(AuthPort, 18081);
            new OssServer("key", "secret", OssFolder).Start(18082);
        }

        [Fact]
        public void NetCard_ListsAdaptersAndFindsOneByPrefix()
        {
            var cards = NetCard.GetMacAndIP();
            Assert.NotEmpty(cards);
            Assert.All(cards, c => Assert.Matches("^([0-9A-F]{2}:){5}[0-9A-F]{2}$", c.mac));
            Assert.DoesNotContain(cards.SelectMany(c => c.ips), ip => ip.StartsWith("127."));
            var first = cards.First();
            // The first address up to and including its last dot, such as "192.168.1." for
            // 192.168.1.20.
            var prefix = first.ips.First().Substring(0, first.ips.First().LastIndexOf('.') + 1);
            Assert.Equal(first.mac, NetCard.GetLocalNetworkMac(prefix).mac);
            // No match gives an entry whose mac is null, not null itself.
            Assert.Null(NetCard.GetLocalNetworkMac("no-such-prefix").mac);
        }

        [Fact]
        public void TestMac_AnswersTheUsersName()
        {
            var login = new AutoLogin { Server = "127.0.0.1", Port = AuthPort };
            Assert.Equal("ada", login.TestMac(Mac.ToLower()));
            Assert.Equal("Error:空MAC地址", login.TestMac(""));
            // A reply longer than the first read buffer (256 bytes) is read whole.
            var reply = Task.Run(() => login.TestMac("00:00:00:00:00:01"));
            Assert.True(reply.Wait(5000));
            Assert.Equal(LongName, reply.Result);
            // Nothing listens on a fresh free port, so the connection fails.
            Assert.Equal("Error:未能建立远程服务器连接", new AutoLogin { Server = "127.0.0.1", Port = HttpPeer.FreePort() }.TestMac(Mac));
        }

        [Fact]
        public void AuthMacLogin_ReturnsTheUserOfThisMachinesMac()
        {
            var user = new AutoLogin().AuthMacLogin();
            Assert.Equal("7 ada ada@example.org", user.userId + " " + user.username + " " + user.email);
        }

        [Fact]
        public void OssUpload_StoresTheFile_AndRefusesAWrongSecret()
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 250 });
            Veldavio.Vendor.Ali.OSS.UploadFile(file, "key", "secret", "bucket", "dir/a.bin");
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, File.ReadAllBytes(Path.Combine(OssFolder, "bucket", "dir", "a.bin")));
            var refused = Assert.Throws<WebException>(() => Veldavio.Vendor.Ali.OSS.UploadFile(file, "key", "wrong", "bucket", "dir/b.bin"));
            Assert.Equal(HttpStatusCode.Forbidden, ((HttpWebResponse)refused.Response).StatusCode);
            Assert.False(File.Exists(Path.Combine(OssFolder, "bucket", "dir", "b.bin")));
        }

        [Fact]
        public void GetFileName_GivesANewNameEachTime()
        {
            int port = HttpPeer.FreePort();
            new FileNameServer().Start(port);
            var first = Veldavio.Product.File.GetFileName("db", "cat", "jpg", "127.0.0.1", port);
            var second = Veldavio.Product.File.GetFileName("db", "cat", "jpg", "127.0.0.1", port);
            Assert.Matches("^db/cat/01[0-9a-f]+\\.jpg$", first);
            Assert.NotEqual(first, second);
            // A port nobody listens on gives an empty name.
            Assert.Equal("", Veldavio.Product.File.GetFileName("db", "cat", "jpg", "127.0.0.1", HttpPeer.FreePort()));
            // The connection is closed once the reply is read.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var closed = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    stream.ReadTimeout = 3000;
                    new StreamReader(stream).ReadLine();
                    stream.Write(new byte[] { 110, 10 }, 0, 2);
                    // Read gives 0 only once the client has closed its side; ReadTimeout makes a
                    // client that stays open throw after three seconds.
                    return stream.Read(new byte[1], 0, 1);
                }
            });
            Assert.Equal("n", Veldavio.Product.File.GetFileName("db", "cat", "jpg", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            Assert.Equal(0, closed.Result);
            listener.Stop();
        }
    }
}
