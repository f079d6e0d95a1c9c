/*
 * Defines the writable form of a custom section, whose default collection holds key/value records
 * written as add elements. SaveConfigurationObject builds one of these, fills RecordList and adds
 * it to the configuration file. The collection keys its records by Key.
 */
using System.Configuration;

namespace Sunny.Lib
{
    public class CustomerSection : ConfigurationSection
    {
        /// <summary>
        /// An empty property name together with IsDefaultCollection places the records directly
        /// under the section element, with no wrapper element.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public CustomerSectionRecords RecordList 
        {
            get { return this[""] as CustomerSectionRecords; }
            set { this[""] = value; }
        }
    }
    
    public class CustomerSectionRecords : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new CustomerSectionRecord();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Records are identified by Key, so this[string] looks them up by that value.
            return (element as CustomerSectionRecord).Key;
        }

        public CustomerSectionRecord this[string name]
        {
            get { return this.BaseGet(name) as CustomerSectionRecord; }
        }
        public CustomerSectionRecord this[int index]
        {
            get { return this.BaseGet(index) as CustomerSectionRecord; }
        }
        
        /// <summary>
        /// With the BasicMap collection type, each record is written and read as an element with
        /// this name.
        /// </summary>
        protected override string ElementName
        {
            get
            {
                return ConfigurationSectionConst.ElementNameField;
            }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }
        
        /// <summary>
        /// Public wrapper over the protected BaseAdd, so code outside the class can append records.
        /// </summary>
        public void Add(CustomerSectionRecord element)
        {
            this.BaseAdd(element);
        }
    }


    public class CustomerSectionRecord : ConfigurationElement
    {
        [ConfigurationProperty(ConfigurationSectionConst.NameField, DefaultValue = "")]
        public string Key
        {
            get { return this[ConfigurationSectionConst.NameField] as string; }
            set { this[ConfigurationSectionConst.NameField] = value; }
        }

        [ConfigurationProperty(ConfigurationSectionConst.ValueField, DefaultValue = "")]
        public string Value
        {
            get { return this[ConfigurationSectionConst.ValueField] as string; }
            set { this[ConfigurationSectionConst.ValueField] = value; }
        }
    }
}
