using System;

namespace Sunny.Lib
{
    /// <summary>
    /// 运行环境帮助类
    /// </summary>
    public static class EnvironmentHelper
    {
        /// <summary>
        /// 当前运行程序所在目录
        /// </summary>
        public static string CurrentExecuteDir
        {
            // This is the application's base folder, not necessarily the current working
            // directory.
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// 展开路径中的环境变量
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ExpandEnvironmentVariables(string name)
        {
            // Variables that are not defined are left as written in the result.
            return Environment.ExpandEnvironmentVariables(name);
        }
    }
}
