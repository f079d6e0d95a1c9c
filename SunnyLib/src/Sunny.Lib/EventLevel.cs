namespace Sunny.Lib
{
    /// <summary>
    /// 事件级别.
    /// </summary>
    public enum EventLevel
    {
        /// <summary>
        /// Declaration order fixes the numeric values: Error 0, Information 1, Warning 2.
        /// </summary>
        Error,
        Information,
        Warning
    }
}
