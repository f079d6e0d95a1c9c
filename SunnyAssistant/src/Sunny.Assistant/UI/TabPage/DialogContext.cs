namespace Sunny.Assistant.UI.TabPage
{
    /// <summary>
    /// tab编辑操作类型
    /// </summary>
    public enum OperationType
    {
        Add,
        Modify
    }

    /// <summary>
    /// tab编辑对话框的上下文
    /// </summary>
    public class DialogContext
    {
        /// <summary>
        /// Modify fills the dialog with OriginalTabName; Add starts it empty.
        /// </summary>
        public OperationType OperationType { get; set; }

        /// <summary>
        /// 修改前的tab名称；对话框确认后为新名称
        /// </summary>
        public string OriginalTabName { get; set; }
    }
}
