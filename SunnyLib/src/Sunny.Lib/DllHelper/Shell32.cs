/*
 * Declares native entry points for getting a file's icon and other shell information and for
 * releasing icon handles afterwards. SHGetFileInfo fills a SHFILEINFO passed by reference, and
 * cbFileInfo must give that structure's size.
 */
using System;
using System.Runtime.InteropServices;

namespace Sunny.Lib.DllHelper
{
    public class Shell32
    {
        [DllImport("shell32.dll")]
        public static extern int ExtractIcon(IntPtr hInst, string lpFileName, int nIndex);

        //static SHGetFileInfo函数   
        [DllImport("Shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SHGetFileInfo(
          string pszPath,                //取得图标的文件名  
          uint dwFileAttributes,         //文件属性  
          ref   SHFILEINFO psfi,         //输出参数，文件信息   
          uint cbFileInfo,               //SHFILEINFO结构的大小   
          uint uFlags);                  //标志位   

        /// <summary>
        /// Icon handles returned through ExtractIcon or SHGetFileInfo are owned by the caller and
        /// should be released here once no longer needed.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }
}
