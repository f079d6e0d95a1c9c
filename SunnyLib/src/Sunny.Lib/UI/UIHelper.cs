/*
 * Copies an object's properties into WinForms controls on a Panel and reads them back, pairing
 * each property with a control by name. A top-level property Name maps to the control ctrl_Name,
 * and each nested level adds an underscore and the inner name, so Address.City maps to
 * ctrl_Address_City. Primitives, strings, DateTime and enums go to a TextBox, RichTextBox or
 * ComboBox as text, or to a CheckBox as its checked state. Other types are walked property by
 * property. Reading back converts the text through ChangeType and builds nested objects from the
 * innermost level outward.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Sunny.Lib
{
    /// <summary>
    /// UI操作帮助类
    /// </summary>
    public class UIHelper
    {
        /// <summary>
        /// 控件名称前缀
        /// </summary>
        public static string ControlNamePreFix = "ctrl_";

        /// <summary>
        /// 绑定数据到Panel Controls
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="record"></param>
        /// <param name="panel"></param>
        public static void BindDataToPanel<T>(T record, Panel panel)
        {
            // A null record binds nothing and leaves every control unchanged.
            if (record != null)
            {
                Type type = record.GetType();

                PropertyInfo[] propertyInfos = type.GetProperties();// 所有属性
                foreach (PropertyInfo pro in propertyInfos)
                {
                    object value = pro.GetValue(record, null);

                    // The prefix plus the property name is the exact control name searched for;
                    // for the property Name it is "ctrl_Name".
                    InternelBindDataToPanel(pro, value, panel, string.Format("{0}{1}", ControlNamePreFix, pro.Name));
                }
            }
        }

        /// <summary>
        /// 绑定数据到Panel Controls 内部方法
        /// </summary>
        /// <param name="property"></param>
        /// <param name="record"></param>
        /// <param name="panel"></param>
        /// <param name="preFix"></param>
        public static void InternelBindDataToPanel(PropertyInfo property, object record, Panel panel, string preFix)
        {
            if (IsSingleValue(property.PropertyType))
            {
                // Passing true searches nested containers as well, and only the first control with
                // that name is used.
                Control[] controls = panel.Controls.Find(preFix, true);
                if (controls != null && controls.Count() > 0)
                {
                    if (controls[0] is TextBox || controls[0] is RichTextBox || controls[0] is ComboBox)// 显示TextBox文本
                    {
                        try
                        {
                            // Convert.ToString gives "" for null, so a null value clears the
                            // control's text.
                            controls[0].Text = Convert.ToString(record);
                        }
                        catch { }
                    }
                    else if (controls[0] is CheckBox)// 显示CheckBox选中状态
                    {
                        (controls[0] as CheckBox).Checked = Convert.ToBoolean(record);
                    }
                }
            }
            else
            {
                // A null nested object leaves the controls for its inner properties unchanged.
                if (record != null)
                {
                    Type type = record.GetType();

                    PropertyInfo[] propertyInfos = type.GetProperties();// 所有属性/这是二级属性
                    foreach (PropertyInfo pro in propertyInfos)
                    {
                        object val = pro.GetValue(record, null);

                        // The walk follows the runtime type of the nested value and appends "_"
                        // plus the inner name to the prefix; for example, ctrl_Address becomes
                        // ctrl_Address_City.
                        InternelBindDataToPanel(pro, val, panel, string.Format("{0}_{1}", preFix, pro.Name));
                    }
                }
            }
        }

        /// <summary>
        /// 从后台获取内容
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="panel"></param>
        /// <returns></returns>
        public static T GetDataFromPanel<T>(Panel panel) where T : new()
        {
            Type type = typeof(T);

            // default(T) is non-null only for value types, so a struct T starts as its boxed
            // default and a class T is created with new T(). All properties are set on this one
            // boxed object, which is why it is cast back to T only at the end.
            object record = default(T) != null ? default(T) : new T();
            PropertyInfo[] propertyInfos = type.GetProperties();
            foreach (PropertyInfo pro in propertyInfos)
            {
                InternelGetDataFromPanel(pro, record, panel, string.Format("{0}{1}", ControlNamePreFix, pro.Name));
            }

            return (T)record;
        }

        /// <summary>
        /// 从后台获取数据 内部方法
        /// </summary>
        /// <param name="property"></param>
        /// <param name="record"></param>
        /// <param name="panel"></param>
        /// <param name="preFix"></param>
        public static void InternelGetDataFromPanel(PropertyInfo property, object record, Panel panel, string preFix)
        {
            if (IsSingleValue(property.PropertyType))
            {
                Control[] controls = panel.Controls.Find(preFix, true); // 可以搜索里面嵌套的基元值
                if (controls != null && controls.Count() > 0)
                {
                    // The non-short-circuit | gives the same result as || here, because the type
                    // tests have no side effects.
                    if (controls[0] is TextBox | controls[0] is RichTextBox | controls[0] is ComboBox)// 读取TextBox文本
                    {
                        try
                        {
                            // The trimmed text is converted to the property type, and a blank box
                            // becomes null through ChangeType. Any conversion or assignment
                            // failure is swallowed and leaves that property unchanged.
                            property.SetValue(record, ChangeType(property.PropertyType, controls[0].Text.Trim()), null); // 直接给当前对象赋值
                        }
                        catch { }
                    }
                    else if (controls[0] is CheckBox)// 读取CheckBox选中状态
                    {
                        CheckBox checkBox = controls[0] as CheckBox;
                        // The CheckBox supplies a bool, which is returned as is for a bool
                        // property or converted otherwise; for example, true becomes 1 for an int.
                        property.SetValue(record, ChangeType(property.PropertyType, checkBox.Checked), null); // 直接给当前对象赋值
                    }
                }
            }
            else
            {
                if (record != null)
                {
                    // Unlike binding, reading builds the nested object from the declared property
                    // type, which needs a public parameterless constructor.
                    Type type = property.PropertyType;

                    object parent = Activator.CreateInstance(type);

                    PropertyInfo[] propertyInfos = type.GetProperties();// 所有属性/这是二级属性
                    foreach (PropertyInfo pro in propertyInfos)
                    {
                        InternelGetDataFromPanel(pro, parent, panel, string.Format("{0}_{1}", preFix, pro.Name));
                    }

                    // The newly filled nested object replaces whatever the property held before,
                    // so inner properties with no matching control get their default values.
                    property.SetValue(record, ChangeType(property.PropertyType, parent), null);
                }
            }
        }

        /// <summary>
        /// 是否由一个控件绑定的值：基元、字符串、日期和枚举
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool IsSingleValue(Type type)
        {
            // Types are matched by full name, so string and DateTime are the only non-primitive,
            // non-enum single values. For example, int, bool, char and double qualify, while a
            // nested class does not.
            return type.IsPrimitive || type.FullName == "System.String" || type.FullName == "System.DateTime" || type.IsEnum;
        }

        // 类型转换
        public static object ChangeType(Type type, object value)
        {
            // A null value for a generic type gives a fresh instance: an empty List<int> for
            // List<int>, or null for int?.
            if (value == null && type.IsGenericType)
            {
                return Activator.CreateInstance(type);
            }
            if (value == null)
            {
                return null;
            }
            // An exact type match returns the value unchanged.
            if (type == value.GetType())
            {
                return value;
            }
            if (type.IsEnum)
            {
                // Text is parsed by member name or numeric text, case-sensitively; for example,
                // "Red" or "1". Numbers go through Enum.ToObject.
                if (value is string)
                {
                    return Enum.Parse(type, value as string);
                }
                else
                {
                    return Enum.ToObject(type, value);
                }
            }
            // Other generic classes and structs are built by converting the value to the first
            // type argument and passing it to a one-argument constructor. For example, "5" for
            // int? becomes 5 and then an int? holding 5.
            if (!type.IsInterface && type.IsGenericType)
            {
                Type innerType = type.GetGenericArguments()[0];
                object innerValue = ChangeType(innerType, value);
                return Activator.CreateInstance(type, new object[] { innerValue });
            }
            // Guid and Version take their string forms through their own constructors, because
            // Convert.ChangeType does not handle them.
            if (value is string && type == typeof(Guid))
            {
                return new Guid(value as string);
            }
            if (value is string && type == typeof(Version))
            {
                return new Version(value as string);
            }
            // A value that Convert cannot handle is returned as is, leaving the assignment to
            // accept or reject it.
            if (!(value is IConvertible))
            {
                return value;
            }
            // Empty text counts as no value, so "" becomes null instead of reaching
            // Convert.ChangeType.
            if (value.ToString() == string.Empty)
            {
                value = null;
                return value;
            }
            // Uses the current culture, so decimal separators in text depend on regional settings.
            // Unparsable text, such as "abc" for int, throws FormatException.
            return Convert.ChangeType(value, type);
        }
    }
}
