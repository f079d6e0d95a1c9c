using System;
using System.Diagnostics;

namespace Sunny.Lib
{
    /// <summary>
    /// Windows日志记录.
    /// </summary>
    public class WindowsLogger : BaseLogger
    {
        /// <summary>
        ///  日志名称.
        /// </summary>
        public static string DefaultLogName = "Application";

        /// <summary>
        /// 事件日志名称
        /// </summary>
        public static string DefaultEventSource = "Sunny Application Source";

        /// <summary>
        /// Windows event id
        /// </summary>
        public static int DefaultEventID = 100;

        /// <summary>
        ///  日志名称.
        /// </summary>
        private string logName;

        /// <summary>
        /// 事件日志名称
        /// </summary>
        private string windowEventSource;

        /// <summary>
        /// Windows event id
        /// </summary>
        private int windowEventID;

        /// <summary>
        ///  日志名称.
        /// </summary>
        private string LogName
        {
            get { return this.logName; }
            set { this.logName = value; }
        }

        /// <summary>
        /// 事件日志名称
        /// </summary>
        public string WindowEventSource
        {
            get { return this.windowEventSource; }
            set { this.windowEventSource = value; }
        }

        /// <summary>
        /// Windows event id
        /// </summary>
        public int WindowEventID
        {
            get { return this.windowEventID; }
            set { this.windowEventID = value; }
        }

        /// <summary>
        /// 记录日志.
        /// </summary>
        /// <param name="eventInfo">事件信息.</param>
        public override void LogEvent(EventInfo eventInfo)
        {
            var message = string.Format("[Message]:{0}", eventInfo.Details, Environment.NewLine, eventInfo.StackTrace);
            // The stack trace is appended only for Error-level events.
            if (eventInfo.EventLevel == EventLevel.Error)
            {
                message = message + string.Format("{0}[StackTrace]:{1}", Environment.NewLine, eventInfo.StackTrace);
            }

            // Unset instance settings fall back to the static defaults; an event id of zero or
            // less uses DefaultEventID.
            var logName = string.IsNullOrEmpty(this.LogName) ? DefaultLogName : this.LogName;
            var windowEventSource = string.IsNullOrEmpty(this.WindowEventSource) ? DefaultEventSource : this.WindowEventSource;
            var windowEventID = this.WindowEventID <= 0 ? DefaultEventID : this.WindowEventID;
            var evtLog = new EventLog(logName) { Source = windowEventSource };

            // create the event source if it does not exist
            if (!EventLog.SourceExists(windowEventSource))
            {
                EventLog.CreateEventSource(windowEventSource, logName);
            }

            evtLog.WriteEntry(message, this.GetLogEntryType(eventInfo.EventLevel), windowEventID);
            evtLog.Dispose();
        }

        /// <summary>
        /// 从级别转换 Log Entry Type 类型.
        /// </summary>
        /// <param name="level">级别.</param>
        /// <returns>Log Entry Type 类型.</returns>
        private EventLogEntryType GetLogEntryType(EventLevel level)
        {
            switch (level)
            {
                case EventLevel.Error:
                    return EventLogEntryType.Error;
                case EventLevel.Information:
                    return EventLogEntryType.Information;
                case EventLevel.Warning:
                    return EventLogEntryType.Warning;
                // Any level not listed is logged as a Warning.
                default:
                    return EventLogEntryType.Warning;
            }
        }
    }
}
