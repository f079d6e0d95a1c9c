/*
 * Reads string settings from appSettings, and raw section objects, through the legacy
 * ConfigurationSettings API; any failure is logged and swallowed. Four static properties cache
 * their setting on first read. A null or empty value is not treated as loaded, so a missing key is
 * looked up again on every access. GetConnectionStrings and the generic section handlers both
 * fetch section objects through GetConfigaration.
 */
using System.Configuration;
using static Sunny.Lib.Logger;
using System;

namespace Sunny.Lib
{
    public class ConfigurationHelper
    {
        private static string defaultXml = null;
        public static string DefaultXml
        {
            get
            {
                // An empty result is not cached, so the lookup repeats until the key holds a
                // non-empty value.
                if (string.IsNullOrEmpty(defaultXml))
                {
                    defaultXml = GetAppSettingsConfigrationByName("defaultXml");
                }
                return defaultXml;
            }
        }

        private static string templeteIdStartWith = null;
        public static string TempleteIdStartWith
        {
            get
            {
                if (string.IsNullOrEmpty(templeteIdStartWith))
                {
                    templeteIdStartWith = GetAppSettingsConfigrationByName("TempleteIdStartWith");
                }
                return templeteIdStartWith;
            }
        }

        private static string connectionString = null;
        public static string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(connectionString))
                {
                    // Read from the appSettings key xmlDbCon, not from the connectionStrings
                    // section; GetConnectionStrings reads that section instead.
                    connectionString = GetAppSettingsConfigrationByName("xmlDbCon");
                }
                return connectionString;
            }
        }

        private static string dataBaseName = null;
        public static string DataBaseName
        {
            get
            {
                if (string.IsNullOrEmpty(dataBaseName))
                {
                    dataBaseName = GetAppSettingsConfigrationByName("xmlDbName");
                }
                return dataBaseName;
            }
        }

        #region 公共方法
        /// <summary>
        /// 从System.Configuration.ConfigurationSettings.AppSettings的Keys中获取配置信息
        /// </summary>
        /// <param name="configrationName"></param>
        /// <returns></returns>
        public static string GetAppSettingsConfigrationByName(string configrationName)
        {
            string result = string.Empty;
            // For a missing key the indexer returns null, so ToString throws; the catch logs it
            // and the method returns an empty string. A present value is trimmed, e.g. " abc "
            // gives "abc".
            try
            {
                result = System.Configuration.ConfigurationSettings.AppSettings[configrationName].ToString().Trim();
            }
            catch (Exception ex)
            {
                DefaultFileLogger.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// 获取Web.config配置中节点为connectionStrings的第二个子节点的内容,该方法已硬编码,不具有通用性
        /// </summary>
        /// <returns></returns>
        public static string GetConnectionStrings()
        {
            string result = string.Empty;
            var temp = ConfigurationHelper.GetConfigaration("connectionStrings");
            if (temp != null)
            {
                // The as-cast yields null if the section is not a ConnectionStringsSection, and
                // the result then stays empty.
                ConnectionStringsSection connectionStrings = temp as ConnectionStringsSection;
                if (connectionStrings != null)
                {
                    // Count > 1 guards index 1, the second entry; with zero or one entry the
                    // method returns an empty string.
                    if (connectionStrings.ConnectionStrings.Count > 1)
                    {
                        result = connectionStrings.ConnectionStrings[1].ConnectionString;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取当前应用程序运行目录下obj\bin\Release\Web.config或者obj\bin\Release\App.config配置中节点名称为sectionPath 所配置的节点的内容
        /// </summary>
        /// <param name="sectionPath"></param>
        /// <returns></returns>
        public static object GetConfigaration(string sectionPath)
        {
            try
            {
                // Returns whatever object the section's registered handler creates, such as the T
                // built by CustomerConfigurationSectionHandler<T>.Create. It returns null for an
                // undeclared section or when reading throws.
                return System.Configuration.ConfigurationSettings.GetConfig(sectionPath);
            }
            catch (Exception ex)
            {
                DefaultFileLogger.LogError(ex);
                return null;
            }
        }
        #endregion
    }
}
