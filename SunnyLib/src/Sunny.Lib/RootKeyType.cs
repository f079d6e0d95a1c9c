/*
 * Names the five registry root keys; the first is the zero default.
 */
namespace Sunny.Lib
{
    /// <summary>
    /// 注册表的顶级名称
    /// </summary>
    public enum RootKeyType
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_CONFIG,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS
    }
}
