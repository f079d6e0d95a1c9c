/*
 * Appends each logged event to a per-day text file, writing an optional time and level line, the
 * details, and the stack trace when there is one. The entry is built in full first, then written
 * under a lock shared by all instances, so writers in one process don't interleave.
 */
namespace Sunny.Lib
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// 文件日志记录，每天一个文件.
    /// </summary>
    public class FileLogger : BaseLogger
    {
        /// <summary>
        /// 写文件锁.
        /// </summary>
        private static readonly object fileLock = new object();

        /// <summary>
        /// 日志目录.
        /// </summary>
        private string filePath;

        /// <summary>
        /// 是否写入时间和级别.
        /// </summary>
        private bool withHeader = true;

        /// <summary>
        /// 日志目录，默认为程序目录下的 Log.
        /// </summary>
        public string FilePath
        {
            // An unset or empty path falls back to a Log folder under the program directory, so
            // setting it to empty restores the default.
            get { return string.IsNullOrEmpty(this.filePath) ? Path.Combine(EnvironmentHelper.CurrentExecuteDir, "Log") : this.filePath; }
            set { this.filePath = value; }
        }

        /// <summary>
        /// 是否写入时间和级别.
        /// </summary>
        public bool WithHeader
        {
            get { return this.withHeader; }
            set { this.withHeader = value; }
        }

        /// <summary>
        /// 记录日志.
        /// </summary>
        /// <param name="eventInfo">事件信息.</param>
        public override void LogEvent(EventInfo eventInfo)
        {
            var entry = new StringBuilder();
            if (this.WithHeader)
            {
                entry.AppendLine(string.Format("[{0:yyyy-MM-dd HH:mm:ss}] [{1}]", eventInfo.OccurDateTime, eventInfo.EventLevel));
            }

            entry.AppendLine(eventInfo.Details);
            if (!string.IsNullOrEmpty(eventInfo.StackTrace))
            {
                entry.AppendLine(eventInfo.StackTrace);
            }

            lock (fileLock)
            {
                Directory.CreateDirectory(this.FilePath);
                // The day comes from the event's own time rather than the clock, so an event
                // stamped 23:59:59 goes to that day's file even if it is written after midnight.
                File.AppendAllText(Path.Combine(this.FilePath, string.Format("{0:yyyyMMdd}.log", eventInfo.OccurDateTime)), entry.ToString());
            }
        }
    }
}
