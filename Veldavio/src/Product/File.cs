/*
 * Asks a TCP service for a file name by sending one comma-separated request line, and returns the
 * first reply line, or an empty string on any failure.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using Veldavio.Net;

namespace Veldavio.Product
{
	public class File
	{
		public static string GetFileName(string db,string category,string extname,string server="192.168.1.144",int port=8152){
			TcpClient client = null;
			try{
				IPAddress IP = IPAddress.Parse(server);
				client = new TcpClient();
				client.SendTimeout=3000;
				client.ReceiveTimeout=3000;
				client.Connect(IP,port);
				NetworkStream stream=client.GetStream();
				
				StreamReader sr=new StreamReader(stream);
				StreamWriter sw=new StreamWriter(stream);
				// The prefix is the server's last IPv4 octet in two-digit lowercase hex: an
				// address ending in 5 gives "05", one ending in 200 gives "c8".
				string masterid=server.Substring(server.LastIndexOf(".")+1);
				int t=Int32.Parse(masterid);
				masterid=Convert.ToString(t,16);
				if(masterid.Length==1)masterid="0"+masterid;
				sw.WriteLine(masterid+","+db+","+category+","+extname);
				sw.Flush();
				return sr.ReadLine();
			}catch(Exception){
				return "";
			}finally{
				if(client!=null)client.Close();
			}
			
		}
	}
}
