// Stand-in servers for services that cannot be had here: the sign-in server, Aliyun OSS and the
// file name service. They are plain replacements, not the real services, and listen on
// 127.0.0.1 only. Tests start them in-process; by hand:
//   mono Servers.exe signin <tcp-port> <http-port> <users.json>   users.json: {"<mac>": {AuthUser fields}}
//   mono Servers.exe oss <port> <access-key> <secret> <folder>
//   mono Servers.exe filename <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Veldavio.Entity;

namespace Stubs.Servers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "signin":
                    var users = JsonConvert.DeserializeObject<Dictionary<string, AuthUser>>(File.ReadAllText(args[3]));
                    new SignInServer(users).Start(int.Parse(args[1]), int.Parse(args[2]));
                    break;
                case "oss":
                    new OssServer(args[2], args[3], args[4]).Start(int.Parse(args[1]));
                    break;
                case "filename":
                    new FileNameServer().Start(int.Parse(args[1]));
                    break;
                default:
                    Console.Error.WriteLine("usage: Servers.exe signin <tcp-port> <http-port> <users.json> | oss <port> <access-key> <secret> <folder> | filename <port>");
                    return 1;
            }
            Console.WriteLine("Listening on 127.0.0.1; stop with Ctrl+C.");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
