/*
 * Maps a flat section of key/value elements onto the public properties of a T, and writes such an
 * object back. On read, the configuration system calls Create with the section XML, and
 * GetConfigurationObject fetches that result by a "group/section" path. On write,
 * SaveConfigurationObject rebuilds the section in the executable's config file as a
 * CustomerSection of CustomerSectionRecord entries. GetConfigurationSectionNames lists the
 * sections that file declares.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Configuration;

namespace Sunny.Lib
{
    /// <summary>
    /// 自定义配置节点处理器
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CustomerConfigurationSectionHandler<T> : IConfigurationSectionHandler where T : new()
    {
        /// <summary>
        /// For each element, passes the new T, the key attribute and the value attribute to
        /// ReflectionHelper.SetPropertyValue. For example, &lt;add key="Test1" value="a"/&gt; is
        /// handed over as ("Test1", "a").
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            T cfg = new T();
            //遍历子节点，只取element或element子节点进行处理，配置结果保存到configuration中
            foreach (XmlNode childNode in section.ChildNodes)
            {
                // Comments, whitespace and text nodes are skipped; any element name is accepted,
                // not only add.
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    // An element without a key or value attribute gets null from the Attributes
                    // indexer, so .Value throws and loading the section fails.
                    string key = childNode.Attributes[ConfigurationSectionConst.NameField].Value;
                    string value = childNode.Attributes[ConfigurationSectionConst.ValueField].Value;
                    ReflectionHelper.SetPropertyValue<T>(cfg, key, value);
                }
            }
            return cfg;
        }

        /// <summary>
        /// 读取配置文件，并将配置信息映射到类型T的一个对象上
        /// </summary>
        /// <param name="sectionGroupName">配置文件中的分组名称</param>
        /// <param name="sectionName">配置文件中的节名称</param>
        /// <returns></returns>
        public static T GetConfigurationObject(string sectionGroupName, string sectionName)
        {
            // ("TestGroup", "Test") becomes the path "TestGroup/Test". A section built by a
            // handler of another type makes this cast throw InvalidCastException, and for a
            // reference-type T a null section comes back as null.
            T result = (T)ConfigurationHelper.GetConfigaration(string.Format("{0}/{1}", sectionGroupName, sectionName));
            return result;
        }

        /// <summary>
        /// 保存配置对象到配置文件
        /// </summary>
        /// <param name="sectionData"></param>
        /// <param name="typeInfo"></param>
        /// <param name="sectionGroupName"></param>
        /// <param name="sectionName"></param>
        public static void SaveConfigurationObject(T sectionData, string typeInfo, string sectionGroupName, string sectionName)
        {
            Configuration config;
            // Opens the running executable's own config file, not a per-user one.
            config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (null == config.SectionGroups[sectionGroupName])
            {
                // The group is created when absent so that the section can be added under it.
                config.SectionGroups.Add(sectionGroupName, new ConfigurationSectionGroup());
            }
            var temp = config.SectionGroups[sectionGroupName].Sections[sectionName];
            // An existing section of the same name is removed and replaced, so saving twice leaves
            // one section holding the latest values.
            if (null != temp)
            {
                config.SectionGroups[sectionGroupName].Sections.Remove(sectionName);
            }
            CustomerSection configSection = new CustomerSection();
            // typeInfo becomes the section's type attribute, naming the handler that will read it
            // back, e.g. a handler's TypeAndAssamblyName.
            configSection.SectionInformation.Type = typeInfo;
            Dictionary<string, object> settings = ReflectionHelper.GetPropertiesKeyValuePairs<T>(sectionData, BindingFlags.Public | BindingFlags.Instance);
            // Each dictionary entry becomes one record; a null value in the dictionary would make
            // ToString throw before Save runs, so nothing would be written.
            foreach (var item in settings)
            {
                //配置节
                CustomerSectionRecord record = new CustomerSectionRecord
                {
                    Key = item.Key,
                    Value = item.Value.ToString()
                };

                // Records are written as key/value elements, the same shape that Create reads
                // back.
                configSection.RecordList.Add(record);
            }
            config.SectionGroups[sectionGroupName].Sections.Add(sectionName, configSection);
            // All the changes above exist only in memory until this call writes the file.
            config.Save();
        }

        /// <summary>
        /// 获取配置文件指定组下的所有配置节点名称
        /// </summary>
        /// <param name="sectionGroupName">.Net组名称,为空时遍历所有组</param>
        /// <returns></returns>
        public static string[] GetConfigurationSectionNames(string sectionGroupName = null)
        {
            string result = string.Empty;
            char[] trimIndex;
            trimIndex = new char[] { '|' };
            Configuration cfg;
            cfg = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            StringBuilder sbSectionNames = new StringBuilder();
            // With no group name, only the file's top-level groups are walked; nested groups and
            // sections outside any group are not listed.
            if (string.IsNullOrEmpty(sectionGroupName))//遍历所有组下的节点
            {
                foreach (var item in cfg.SectionGroups)
                {
                    ConfigurationSectionGroup sectionGroup = (ConfigurationSectionGroup)item;
                    foreach (var section in sectionGroup.Sections)
                    {
                        var configSection = (ConfigurationSection)section;
                        string sectionName = configSection.SectionInformation.Name;
                        // Names are joined with '|' separators, e.g. "a|b|", and split apart again
                        // below.
                        sbSectionNames.AppendFormat("{0}{1}", sectionName, '|');
                    }
                }
            }
            else
            {
                ConfigurationSectionGroup sectionGroup = cfg.SectionGroups[sectionGroupName];
                if (null == sectionGroup)
                {
                    // An unknown group returns null rather than an empty array.
                    return null;
                }
                foreach (var section in sectionGroup.Sections)
                {
                    var configSection = (ConfigurationSection)section;
                    string sectionName = configSection.SectionInformation.Name;
                    sbSectionNames.AppendFormat("{0}{1}", sectionName, '|');
                }
            }
            result = sbSectionNames.ToString();
            if (false == string.IsNullOrEmpty(result))
            {
                // The trailing separator is trimmed first, so "a|b|" becomes "a|b" and splits into
                // {"a", "b"}. If no names were collected, the method returns null.
                result = result.Trim(trimIndex);
                var sections = result.Split(trimIndex);
                return sections;
            }
            return null;
        }
    }
}
