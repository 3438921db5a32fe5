/*
 * Reads text from a Windows Forms IDataObject, either as plain text or as HTML. Each method
 * returns "" when its format is absent. Plain text is trimmed directly. HTML may arrive as a
 * string or as a MemoryStream of bytes, and stream bytes are decoded as UTF-8.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Veldavio.Windows
{
    public class Clipboard
    {
        /// <summary>
        /// 从剪贴板中获取纯字符串信息
        /// </summary>
        /// <param name="idata">IDataObject对象</param>
        /// <returns>字符串信息</returns>
        public static string GetStringObject(IDataObject idata)
        {
            //检查剪贴板中是否存储的为字符串类型
            if (idata.GetDataPresent(DataFormats.StringFormat))
            {
                //如果是字符串类型则通过GetData方法获取字符串
                string str = idata.GetData(DataFormats.StringFormat).ToString().Trim();
                // The trimmed text is returned, so leading or trailing whitespace and newlines are
                // lost.
                return str;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 从剪贴板中获取Html信息
        /// </summary>
        /// <param name="idata">IDataObject对象</param>
        /// <returns>Html数据信息</returns>
        public static string GetHtmlObject(IDataObject idata)
        {
            //检查剪贴板中是否保存的为Html数据
            if (idata.GetDataPresent(DataFormats.Html))
            {
                string str = "";
                //将所获得的对象转换为MemoryStream对象
                var data = idata.GetData("Html Format");
                // Some sources store HTML as a ready string, and this path returns it without
                // reading any stream.
                if (data is string html) return html.Trim();
                MemoryStream ms = data as MemoryStream;

                // The stream is rewound so that the read starts at its first byte.
                ms.Position = 0;
                //为字节数组申请存储空间

                byte[] tmp = new byte[ms.Length];
                //读取Ms中的数据，将刚才的复制的Html数据读入为tmp字节数组
                //Ms.Length为数据长度，Ms.Position=0
                //为MemoryStream中的位置，从0开始读取，指定读取Ms.Length个字符
                ms.Read(tmp, 0, (int)ms.Length);
                //使用UTF8编码将字节序列解码为字符串
                str = Encoding.UTF8.GetString(tmp).Trim();
                return str;
            }
            else
            {
                return "";
            }
        }
    }
}
