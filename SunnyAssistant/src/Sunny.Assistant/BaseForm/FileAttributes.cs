/*
 * Constants that select a file icon; the large-icon flag is zero, so it is the default size.
 */
namespace Sunny.Assistant.BaseForm
{
    /// <summary>
    /// SHGetFileInfo 的标志位
    /// </summary>
    public class FileAttributes
    {
        public const uint SHGFI_ICON = 0x100;
        public const uint SHGFI_LARGEICON = 0x0;
        public const uint SHGFI_SMALLICON = 0x1;
    }
}
