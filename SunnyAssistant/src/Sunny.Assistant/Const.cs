/*
 * Reads configuration names from appSettings and turns them into full paths under the executable's
 * directory, and lists the modifier and key names. Static initializers run in declaration order,
 * so the setting values must stay above the paths built from them.
 */
namespace Sunny.Assistant
{
    using Sunny.Lib;
    using Sunny.Lib.DllHelper;
    using System;
    using System.IO;
    using Path = System.IO.Path;

    public class Const
    {
        public static string ConfigFilePathFormat = ConfigurationHelper.GetAppSettingsConfigrationByName("ConfigFilePathFormat");
        public static string RootXmlName = ConfigurationHelper.GetAppSettingsConfigrationByName("RootXmlName");
        public static string TabTempleteXmlName = ConfigurationHelper.GetAppSettingsConfigrationByName("TabTempleteXmlName");
        public static string ReadOnlyTabList = ConfigurationHelper.GetAppSettingsConfigrationByName("ReadOnlyTabList");
        public static string HotKeyXmlPath = ConfigurationHelper.GetAppSettingsConfigrationByName("HotKeyXmlPath");

        /// <summary>
        /// The setting is kept as a format: with a setting of Config\{0}.xml and a root name of
        /// Root, the root path becomes the exe directory plus Config\Root.xml.
        /// </summary>
        public static string Tool_ConfigFile_FullPath_Format = Path.Combine(EnvironmentHelper.CurrentExecuteDir, ConfigFilePathFormat);
        public static string Root_ConfigFile_FullPath = String.Format(Const.Tool_ConfigFile_FullPath_Format, RootXmlName);
        public static string TabTemplete_ConfigFile_FullPath = String.Format(Const.Tool_ConfigFile_FullPath_Format, TabTempleteXmlName);
        public static string HotKey_ConfigFile_FullPath = Path.Combine(EnvironmentHelper.CurrentExecuteDir, HotKeyXmlPath);

        /// <summary>
        /// The names of every KeyModifiers and every Keys member, as strings.
        /// </summary>
        public static string[] PrimaryKeyList = Enum.GetNames(typeof(User32.KeyModifiers));
        public static string[] SecondKeyList = Enum.GetNames(typeof(System.Windows.Forms.Keys));
    }
}
