/*
 * Declares attributes that tag classes and properties with table, column, key, identity, required
 * and exclude information, plus a static helper that tests a member for one, any or all attribute
 * types. The table and column attributes store their constructor argument and return it from
 * ToString. The others carry no data and are detected only by their presence through IsDefine,
 * which the two list checks call for each type in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sunny.Lib.CustomeAttribute
{
    /// <summary>
    /// May be repeated on any target and is not seen on derived members.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute()
        {

        }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public class IdentityAttribute : Attribute
    {
        public IdentityAttribute()
        {

        }
    }

    /// <summary>
    /// Allowed once per class; ToString returns the stored name, which may be null if null was
    /// passed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class TableNameAttribute : Attribute
    {
        string _tableName;
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public TableNameAttribute(string tableName)
        {
            this.TableName = tableName;
        }

        public override string ToString()
        {
            return this.TableName;
        }
    }

    /// <summary>
    /// Allowed once per property; ToString returns the column name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class ColumnNameAttribute : Attribute
    {
        string _columnName;
        public string ColumnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }

        public ColumnNameAttribute(string columnName)
        {
            this.ColumnName = columnName;
        }

        public override string ToString()
        {
            return this.ColumnName;
        }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class RequiredAttribute : Attribute
    {
        public RequiredAttribute()
        {

        }
    }

    /// <summary>
    /// With no AttributeUsage, the defaults apply: any target, a single use, and inherited.
    /// </summary>
    public class ExcludeAttribute : Attribute
    {
        public ExcludeAttribute()
        {

        }
    }

    public class CustomeAttributeHelper
    {
        /// <summary>
        /// GetCustomeAttributes
        /// </summary>
        /// <param name="attributeTarget"></param>
        public static void GetCustomeAttributes(MemberInfo attributeTarget)
        {
            IList<CustomAttributeData> attributeDatas = CustomAttributeData.GetCustomAttributes(attributeTarget);
        }

        /// <summary>
        /// Determine whether custom attributes are applied to an instance of System.Reflection.MemberInfo.
        /// </summary>
        /// <param name="attributeTarget"></param>
        /// <param name="attributeType"></param>
        /// <param name="searchChild">
        /// If true, also searches the inheritance chain of attributeTarget for the attributes.
        /// </param>
        /// <returns></returns>
        public static bool IsDefine(MemberInfo attributeTarget, Type attributeType, bool searchChild = false)
        {
            bool returnValue = false;

            if (null == attributeType)
            {
                return returnValue;
            }

            // Any match counts. The inherit flag follows the framework rules, where
            // MemberInfo.GetCustomAttributes ignores it for properties and events.
            if (attributeTarget.GetCustomAttributes(attributeType, searchChild).Length > 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Stops at the first attribute type found. An empty list gives false, and null entries
        /// count as not found.
        /// </summary>
        public static bool IsDefineAtLeastOne(MemberInfo attributeTarget, List<Type> attributeTypes, bool searchChild = false)
        {
            bool returnValue = false;

            foreach (Type attributeType in attributeTypes)
            {
                if (IsDefine(attributeTarget, attributeType, searchChild))
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Stops at the first attribute type missing. An empty list gives true, while a null entry
        /// makes the result false because IsDefine returns false for it.
        /// </summary>
        public static bool IsDefineAll(MemberInfo attributeTarget, List<Type> attributeTypes, bool searchChild = false)
        {
            bool returnValue = true;

            foreach (Type attributeType in attributeTypes)
            {
                if (!IsDefine(attributeTarget, attributeType, searchChild))
                {
                    returnValue = false;
                    break;
                }
            }

            return returnValue;
        }
    }
}
