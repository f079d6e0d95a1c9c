using System.Xml.Serialization;

namespace Sunny.Lib.Xml
{
    /// <summary>
    /// The root element is named HotKey, matching the last step of XPath "/HotKeys/HotKey".
    /// </summary>
    [XmlRoot("HotKey")]
    public class HotKey
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, so keep this one when adding
        /// others.
        /// </summary>
        public HotKey()
        {
        }

        /// <summary>
        /// Xml Node 路径
        /// </summary>
        public static string XPath = "/HotKeys/HotKey";

        /// <summary>
        ///  动作名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///  键值
        /// </summary>
        public int KeyId { get; set; }

        /// <summary>
        /// 主键
        /// </summary>
        public string PrimaryKey { get; set; }

        /// <summary>
        /// 辅助健 
        /// </summary>
        public string SecondKey { get; set; }

        /// <summary>
        /// 初始主键
        /// </summary>
        public string DefaultPrimaryKey { get; set; }

        /// <summary>
        /// 默认辅助健 
        /// </summary>
        public string DefaultSecondKey { get; set; }

        /// <summary>
        /// 键类型
        /// </summary>
        public string KeyType { get; set; }

        /// <summary>
        ///  描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///  是否启用
        /// </summary>
        public bool Enabled { get; set; }
    }
}
