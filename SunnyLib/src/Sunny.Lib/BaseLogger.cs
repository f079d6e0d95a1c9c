namespace Sunny.Lib
{
    using System;

    /// <summary>
    /// 日志记录基类.
    /// </summary>
    public abstract class BaseLogger
    {
        /// <summary>
        /// 记录日志.
        /// </summary>
        /// <param name="eventInfo">事件信息.</param>
        public abstract void LogEvent(EventInfo eventInfo);

        /// <summary>
        /// 记录错误.
        /// </summary>
        /// <param name="ex">异常.</param>
        public void LogError(Exception ex)
        {
            // Only the message and stack trace are kept. The exception type and inner exceptions
            // are not recorded, and the time is local.
            this.LogEvent(new EventInfo(EventLevel.Error, DateTime.Now) { Details = ex.Message, StackTrace = ex.StackTrace });
        }

        /// <summary>
        /// 记录信息.
        /// </summary>
        /// <param name="message">信息.</param>
        public void LogInformation(string message)
        {
            // Subclasses implement only LogEvent; both helpers stamp the event with local time.
            this.LogEvent(new EventInfo(EventLevel.Information, DateTime.Now) { Details = message });
        }
    }
}
