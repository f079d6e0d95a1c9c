namespace Sunny.Lib
{
    /// <summary>
    /// 日志常数.
    /// </summary>
    public class LoggerConst
    {
        /// <summary>
        /// 事件日志名称
        /// </summary>
        public static string EventSource = "Sunny Application Source";

        /// <summary>
        /// Windows event id
        /// </summary>
        public static int EventID = 100;
    }
}
