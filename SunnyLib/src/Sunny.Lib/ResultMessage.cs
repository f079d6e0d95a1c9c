namespace Sunny.Lib
{
    public class ResultMessage
    {
        /// <summary>
        /// 操作的结果
        /// </summary>
        public ResultStatus Status { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string ResultDescription { get; set; }
    }

    /// <summary>
    /// NullOrEmpty begins with a space so it reads right after a field name, e.g. "Name" +
    /// NullOrEmpty.
    /// </summary>
    public class CommonErrorConstants
    {
        public CommonErrorConstants()
        {
        }

        /// <summary>
        /// " can't be null or empty."
        /// </summary>
        public static string NullOrEmpty = " Can't be null or empty.";
    }
}
