// Stand-in for the file name service that Veldavio.Product.File.GetFileName asks, a small
// working replacement: for each line "<masterid>,<db>,<category>,<extname>" it answers one line
// holding a new file name built from those fields.
using System;
using System.IO;
using System.Net.Sockets;

namespace Stubs.Servers
{
    public class FileNameServer
    {
        public void Start(int port)
        {
            Listener.Start(port, Serve);
        }

        private void Serve(NetworkStream stream)
        {
            var fields = (new StreamReader(stream).ReadLine() ?? "").Split(',');
            // A line without the four fields is closed without an answer.
            if (fields.Length != 4)
            {
                return;
            }
            var writer = new StreamWriter(stream);
            writer.WriteLine(fields[1] + "/" + fields[2] + "/" + fields[0] + Guid.NewGuid().ToString("N") + "." + fields[3]);
            writer.Flush();
        }
    }
}
