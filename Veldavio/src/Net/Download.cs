using System;
using System.Net;
using System.IO;
using System.Configuration;
using System.Diagnostics;
namespace Veldavio.Net
{
	/// <summary>
	/// 下载相关类库
	/// </summary>
	public class Download
	{
		/// <summary>
		/// 简易下载数据
		/// </summary>
		/// <param name="url">远程地址</param>
		/// <returns></returns>
		public static byte[] SimpleDownloadData(string url){
			WebClient wc=new WebClient();
			return wc.DownloadData(url);
		}
		
		/// <summary>
		/// 简易下载文件
		/// </summary>
		/// <param name="url"></param>
		/// <param name="file"></param>
		public static void SimpleDownloadFile(string url,string file){
			WebClient wc=new WebClient();
			wc.DownloadFile(url,file);
		}
		
		/// <summary>
		/// 简易下载字符串
		/// </summary>
		/// <param name="url">远程地址</param>
		/// <returns></returns>
		public static string SimpleDownloadString(string url){
			WebClient wc=new WebClient();
			return wc.DownloadString(url);
		}
		
		/// <summary>
		/// 调用wget工具下载文件
		/// </summary>
		/// <param name="url"></param>
		/// <param name="file"></param>
		/// <returns></returns>
		public static bool LikeBrowserWithWget(string url ,string file){
			// An existing file counts as success and is not downloaded again, even if it is empty
			// or partial.
			if(System.IO.File.Exists(file)){
				return true;
			}
			
			try{
				ProcessStartInfo info=new ProcessStartInfo();
				info.FileName=ConfigurationManager.AppSettings["WgetPath"] ?? "c:\\wget.exe";
				// Embedded quotes become %22 so the URL stays one quoted argument. wget writes to
				// file through -O.
				info.Arguments="--user-agent=\"Mozilla/5.0\" \""+(url ?? "").Replace("\"","%22")+"\" -O \""+file+"\"";
				info.UseShellExecute=false;
				info.CreateNoWindow=false;
				info.WindowStyle=ProcessWindowStyle.Hidden;
				Process p=Process.Start(info);
				p.WaitForExit();
				p.Close();
				// Returns true once the process has exited, whatever exit code wget returned.
				return true;
			}catch(Exception){
				// Returns false when starting or waiting on the process throws, for example when
				// the WgetPath program (c:\wget.exe by default) is missing.
				return false;
			}
			
		}
	}
}
