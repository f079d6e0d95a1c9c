/*
 * Starts a program from a given folder, with that folder as its working directory; any exception
 * is logged and null is returned instead. Also kills every running process whose name matches a
 * file name.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Sunny.Lib
{
    /// <summary>
    /// 进程帮助类
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// 在startupDir目录中启动fileName，失败时记录日志并返回null
        /// </summary>
        /// <param name="fileName">程序文件名</param>
        /// <param name="startupDir">程序所在目录，也是工作目录</param>
        /// <param name="args">参数</param>
        /// <returns></returns>
        public static Process StartProcess(string fileName, string startupDir, string args = null)
        {
            try
            {
                // fileName is joined to startupDir, so an absolute fileName replaces the directory
                // part. A null args becomes an empty string.
                ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(startupDir, fileName))
                {
                    WorkingDirectory = startupDir,
                    Arguments = args ?? string.Empty
                };
                return Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Logger.DefaultFileLogger.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// 结束所有该名称的进程
        /// </summary>
        /// <param name="name">程序文件名，扩展名会被去掉</param>
        public static void KillProcessByName(string name)
        {
            // Process names carry no extension, so notepad.exe matches notepad. Each process is
            // disposed after it is killed.
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name)))
            {
                process.Kill();
                process.Dispose();
            }
        }
    }
}
