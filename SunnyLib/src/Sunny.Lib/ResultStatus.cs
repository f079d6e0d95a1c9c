namespace Sunny.Lib
{
    /// <summary>
    /// 操作结果状态
    /// </summary>
    public enum ResultStatus
    {
        /// <summary>
        /// Success is 0, the default value, so an unassigned status reads as Success.
        /// </summary>
        Success,
        Failed
    }
}
