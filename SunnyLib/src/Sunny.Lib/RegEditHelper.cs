/*
 * Reads, writes and deletes named values under a registry key given as a hive name plus a subkey
 * path. Each public method checks its string arguments first. FindKey then maps the hive name
 * through GetRoot to a Registry root and opens the subkey, writable unless the caller only reads.
 * Each opened key is closed after its single operation, and a missing hive or subkey becomes null
 * or false. No method creates a subkey, so the path must already exist.
 */
using System;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Security.Principal;

namespace Sunny.Lib
{
    /// <summary>
    /// 注册表操作帮助类
    /// </summary>
    public class RegEditHelper
    {
        /// <summary>
        /// 获取某一项注册表的键值
        /// </summary>
        /// <param name="root">主键</param>
        /// <param name="subKeyPath">主键下的子路径</param>
        /// <param name="findName">查询的名字</param>
        /// <returns></returns>
        public static object GetKeyValue(string root, string subKeyPath, string findName)
        {
            if (string.IsNullOrEmpty(root))
            {
                return null;
            }

            if (string.IsNullOrEmpty(subKeyPath))
            {
                return null;
            }

            if (string.IsNullOrEmpty(findName))
            {
                return null;
            }

            // Opened read-only, so reading works even where write access to the key would be
            // refused.
            RegistryKey findKey = FindKey(root, subKeyPath, false);
            if (findKey == null)
            {
                return null;
            }
            // GetValue returns null when no value has that name, which is the same result a bad
            // argument or a missing key gives.
            object value = findKey.GetValue(findName);//获取键值
            findKey.Close();

            return value;
        }

        /// <summary>
        /// 向指定树的指定项加入一个Value
        /// </summary>
        /// <param name="root">主键</param>
        /// <param name="subKeyPath">主键下的子路径</param>
        /// <param name="name">要加入的值的Name</param>
        /// <param name="value">要加入的值的Value</param>
        /// <returns></returns>
        public static bool InsertValue(string root, string subKeyPath, string name, string value)
        {
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            if (string.IsNullOrEmpty(subKeyPath))
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            bool isSuccess = false;
            // FindKey opens writable by default, which SetValue needs.
            RegistryKey findKey = FindKey(root, subKeyPath);
            if (findKey != null)
            {
                // Passing a string stores a REG_SZ value, adding the name or overwriting an
                // existing one.
                findKey.SetValue(name, value);//插入一个值
                findKey.Close();

                // true means only that the key was found and the write did not throw.
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 删除注册表中指定的值
        /// </summary>
        /// <param name="root">主键</param>
        /// <param name="subKeyPath">主键下的子路径</param>
        /// <param name="name">要删除的值的Name</param>
        /// <returns></returns>
        public static bool DeleteValue(string root, string subKeyPath, string name)
        {
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            if (string.IsNullOrEmpty(subKeyPath))
            {
                return false;
            }
            bool isSuccess = false;
            RegistryKey findKey = FindKey(root, subKeyPath);
            if (findKey != null)
            {
                // Existence is checked through a second, read-only open of the same key because
                // DeleteValue(name) throws when the name is absent. An absent value is simply
                // skipped.
                object value = GetKeyValue(root, subKeyPath, name);//获取键值
                if (value != null)
                {
                    findKey.DeleteValue(name);
                }
                findKey.Close();

                // Success is reported whenever the key opened, whether or not a value was actually
                // removed.
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 修改注册表中指定的值
        /// </summary>
        /// <param name="root">主键</param>
        /// <param name="subKeyPath">主键下的子路径</param>
        /// <param name="name">要修改的值的Name</param>
        /// <param name="newValue">要修改的值</param>
        /// <returns></returns>
        public static bool UpdateValue(string root, string subKeyPath, string name, string newValue)
        {
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            if (string.IsNullOrEmpty(subKeyPath))
            {
                return false;
            }

            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            bool isSuccess = false;
            RegistryKey findKey = FindKey(root, subKeyPath);
            if (findKey != null)
            {
                // Behaves like InsertValue: SetValue overwrites an existing value or adds a new
                // one, so updating an absent name creates it.
                findKey.SetValue(name, newValue);
                findKey.Close();

                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 查找特定的RegistryKey
        /// </summary>
        /// <param name="root">主键</param>
        /// <param name="subKeyPath">主键下的子路径</param>
        /// <param name="writable">是否以可写方式打开</param>
        /// <returns></returns>
        private static RegistryKey FindKey(string root, string subKeyPath, bool writable = true)
        {
            if (string.IsNullOrEmpty(root))
            {
                return null;
            }
            if (string.IsNullOrEmpty(subKeyPath))
            {
                return null;
            }

            RegistryKey rootKey = GetRoot(root);
            if (rootKey == null)
            {
                return null;
            }
            
            // OpenSubKey returns null when the subkey does not exist, which the callers turn into
            // null or false. Denied access throws instead.
            RegistryKey findKey = rootKey.OpenSubKey(subKeyPath, writable);//找到您要操作的键值

            return findKey;
        }

        /// <summary>
        /// 获取注册表的顶级名称
        /// </summary>
        /// <param name="rootName">注册表的顶级名称</param>
        /// <returns></returns>
        private static RegistryKey GetRoot(string rootName)
        {
            // Names are compared, ignoring case, with the enum member names, so
            // "hkey_current_user" selects Registry.CurrentUser. Short forms such as HKCU are not
            // recognised.
            if (rootName.Equals(RootKeyType.HKEY_CLASSES_ROOT.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Registry.ClassesRoot;
            }
            else if (rootName.Equals(RootKeyType.HKEY_CURRENT_CONFIG.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Registry.CurrentConfig;
            }
            else if (rootName.Equals(RootKeyType.HKEY_CURRENT_USER.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Registry.CurrentUser;
            }
            else if (rootName.Equals(RootKeyType.HKEY_LOCAL_MACHINE.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Registry.LocalMachine;
            }
            else if (rootName.Equals(RootKeyType.HKEY_USERS.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Registry.Users;
            }

            // An unrecognised hive name gives null, which FindKey passes on as a failed lookup.
            return null;
        }

    }
}
