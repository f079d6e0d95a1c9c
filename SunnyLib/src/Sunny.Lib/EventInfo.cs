namespace Sunny.Lib
{
    using System;

    /// <summary>
    /// 事件信息类.
    /// </summary>
    public class EventInfo
    {
        /// <summary>
        ///  事件级别.
        /// </summary>
        private EventLevel eventLevel;

        /// <summary>
        /// 异常堆栈信息.
        /// </summary>
        private string stackTrace;

        /// <summary>
        /// 事件发生时间.
        /// </summary>
        private DateTime occurDateTime;

        /// <summary>
        /// 事件的详细信息.
        /// </summary>
        private string details;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo" /> class.
        /// </summary>
        /// <param name="level">事件级别.</param>
        /// <param name="occurDateTime">事件发生的时间.</param>
        public EventInfo(EventLevel level, DateTime occurDateTime)
        {
            // Only level and time are set here; StackTrace and Details stay null until assigned.
            this.EventLevel = level;
            this.OccurDateTime = occurDateTime;
        }
        #endregion

        /// <summary>
        ///  事件级别.
        /// </summary>
        public EventLevel EventLevel
        {
            get { return this.eventLevel; }
            // Setters store values as given, with no validation, so any EventLevel value is
            // accepted.
            set { this.eventLevel = value; }
        }

        /// <summary>
        /// 异常堆栈信息.
        /// </summary>
        public string StackTrace
        {
            get { return this.stackTrace; }
            // Left null for events that carry no exception.
            set { this.stackTrace = value; }
        }

        /// <summary>
        /// 事件发生时间.
        /// </summary>
        public DateTime OccurDateTime
        {
            get { return this.occurDateTime; }
            // Stored as passed; the Kind of the DateTime is neither checked nor converted.
            set { this.occurDateTime = value; }
        }

        /// <summary>
        /// 事件的详细信息.
        /// </summary>
        public string Details
        {
            get { return this.details; }
            set { this.details = value; }
        }
    }
}
