using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Xml;

namespace Sunny.Lib
{
    /// <summary>
    /// 流帮助类
    /// </summary>
    public class StreamHelper
    {
        #region DataMember

        /// <summary>
        /// 文件流
        /// </summary>
        FileStream fs;

        /// <summary>
        /// 网络连接流
        /// </summary>
        NetworkStream ns;

        /// <summary>
        /// 内存流
        /// </summary>
        MemoryStream ms;

        /// <summary>
        /// 缓存流
        /// </summary>
        BufferedStream bs;

        /// <summary>
        /// Stream操作帮助类
        /// </summary>
        Stream stream;

        /// <summary>
        /// StreamReader
        /// </summary>
        StreamReader streamReader;

        /// <summary>
        /// StreamWriter
        /// </summary>
        StreamWriter streamWriter;

        /// <summary>
        /// StringReader
        /// </summary>
        StringReader stringReader;

        /// <summary>
        /// StringWriter
        /// </summary>
        StringWriter stringWriter;

        /// <summary>
        /// TextReader
        /// </summary>
        TextReader textReader;

        /// <summary>
        /// TextWriter
        /// </summary>
        TextReader textWriter;

        /// <summary>
        /// XmlTextReader
        /// </summary>
        XmlTextReader xmlTextReader;

        /// <summary>
        /// XmlTextWriter
        /// </summary>
        XmlTextWriter xmlTextWriter;

        /// <summary>
        /// Stream读取帮助类
        /// </summary>
        BinaryReader binaryReader;

        /// <summary>
        /// Stream writer帮助类
        /// </summary>
        BinaryWriter binaryWriter;
     

        #endregion

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="encoding"></param>
        public void Demo(string context, Encoding encoding)
        {
            // FileMode.Create makes the file at this fixed path, or empties it if it already
            // exists, so earlier contents are lost.
            fs = new FileStream("D:\\123.txt", FileMode.Create);

            // The encoding fixes the bytes written. An encoding with a preamble, such as a byte
            // order mark, writes it at the start of the file.
            streamWriter = new StreamWriter(fs, encoding);
            streamWriter.Write(context);
            // Closing the writer flushes its buffered text and also closes fs, so fs cannot be
            // used after this line.
            streamWriter.Close();
        }
    }
}
