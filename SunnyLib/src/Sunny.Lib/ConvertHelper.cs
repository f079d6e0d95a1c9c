namespace Sunny.Lib
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Sunny.Lib.CustomeAttribute;

    /// <summary>
    /// Reflection helpers that map rows and objects by public instance property names.
    /// </summary>
    public class ConvertHelper
    {
        /// <summary>
        /// Fills the public instance properties of a new T from a DataRow. Every property needs a
        /// column with the same name, or the name from ColumnNameAttribute; a missing column
        /// throws. A null row returns default(T).
        /// </summary>
        public static T GetEntityFromSPResult<T>(DataRow row) where T : new()
        {
            if (row == null)
            {
                return default(T);
            }

            // For reference types default(T) is null, so a new T is built; for value types
            // default(T) is already an instance.
            T t = (object)default(T) == null ? new T() : default(T);
            Type type = typeof(T);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            PropertyInfo[] propertyInfos = type.GetProperties(flags);
            propertyInfos.ToList().ForEach(p =>
            {
                var name = p.Name;
                if (CustomeAttributeHelper.IsDefine(p, typeof(ColumnNameAttribute), false))
                {
                    name = p.GetCustomAttributes(typeof(ColumnNameAttribute)).First().ToString();
                }

                // DBNull columns become null through ChangeType.
                var value = ConvertHelper.ChangeType(p.PropertyType, row[name]);
                p.SetValue(t, value, null);
            });

            return t;
        }

        /// <summary>
        /// Copies properties whose names match, ignoring case, and deep-converts nested classes and
        /// collections. A null source returns null. A property that cannot be set is logged and
        /// left at its default.
        /// </summary>
        public static T ConvertTo<F, T>(F f) where F : class, new() where T : class, new()
        {
            Type ft = typeof(F);
            Type tt = typeof(T);

            T t = (T)CreateComplexModel(tt);
            if (f == null)
            {
                return default(T);
            }

            IDictionary<int, object> dic = new Dictionary<int, object>();
            // The source is seeded as already mapped, so a nested reference back to it resolves to
            // t instead of recursing.
            dic.Add(f.GetHashCode(), t);

            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            PropertyInfo[] pfts = ft.GetProperties(flags);
            PropertyInfo[] ptts = tt.GetProperties(flags);

            foreach (PropertyInfo pi in pfts)
            {
                var pName = pi.Name;
                var oValue = pi.GetValue(f, null);
                PropertyInfo pt = ptts.Where(pr => pr.Name.Equals(pName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (pt != null)
                {
                    var v = internalConvert(oValue, pi.PropertyType, pt.PropertyType, dic);
                    try
                    {
                        pt.SetValue(t, v, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.DefaultFileLogger.LogError(ex);
                    }
                }
            }

            return t;
        }

        /// <summary>
        /// 比较两个类字段值是否完全一样
        /// 除了基本数据类型和字符串类型之外
        /// 其他的需要实现IEquatable接口
        /// 并实现Equals方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="o1"></param>
        /// <param name="o2"></param>
        /// <returns></returns>
        public static string ValueEqual<T>(T o1, T o2) where T : class
        {
            // Returns an empty string when the objects are equal or both are null. Otherwise there
            // is one line per differing path, e.g. "[Root].Name: 'a!=b'".
            StringBuilder errMsg = new StringBuilder();
            if (o1 == null || null == o2)
            {
                if (o1 != null || o2 != null)
                {
                    errMsg = errMsg.AppendLine(string.Format("One or both of object is null."));
                }

                return errMsg.ToString();
            }

            IDictionary<int, object> dicHashCode = new Dictionary<int, object>();
            Type type = typeof(T);
            string reault = internalValueEqual<T>(o1, o2, type, "[Root]", o1, dicHashCode);
            if (!string.IsNullOrEmpty(reault))
            {
                errMsg.AppendLine(reault);
            }

            return errMsg.ToString();
        }

        /// <summary>
        /// 递归比较属性值是否相同
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="t"></param>
        /// <param name="propertyName"></param>
        /// <param name="hashCodeSet">值，类型的hashCode</param>
        /// <returns></returns>
        private static string internalValueEqual<T>(T value1, T value2, Type t, string propertyName, object root1, IDictionary<int, object> hashCodeSet)
        {
            // Leaf types are compared with Equals, generic collections element by element by
            // position, and other objects property by property.
            StringBuilder errMsg = new StringBuilder();
            if (value1 == null || null == value2)
            {
                if (value1 != null || null != value2)
                {
                    errMsg = errMsg.AppendLine(string.Format("{0}: One or both of object is null.", propertyName));
                }

                return errMsg.ToString();
            }

            if (t.IsPrimitive || t.IsEnum || t.FullName.Equals("System.String") || t.FullName.Equals("System.DateTime") || t.FullName.Equals("System.Decimal") || t.FullName.Equals("System.Guid"))
            {
                if (!value1.Equals(value2))
                {
                    errMsg.AppendLine(string.Format("{0}: '{1}!={2}'", propertyName, value1, value2));
                }

                return errMsg.ToString();
            }

            if (t.IsGenericType)
            {
                var gt = t.GetGenericTypeDefinition();
                var argType = t.GetGenericArguments()[0];
                if (gt == typeof(Nullable<>))
                {
                    if (!value1.Equals(value2))
                    {
                        errMsg.AppendLine(string.Format("{0}: '{1}!={2}'", propertyName, value1, value2));
                    }

                    return errMsg.ToString();
                }

                // Only generic types reach this check. A non-generic collection falls through to
                // property comparison.
                if (gt == typeof(IDictionary<,>) || gt == typeof(IEnumerable<>) || gt == typeof(ICollection<>) || gt == typeof(IList<>) || value1 is IEnumerable)
                {
                    var i1 = (value1 as IEnumerable).GetEnumerator();
                    var i2 = (value2 as IEnumerable).GetEnumerator();
                    int j = 0;
                    while (i1.MoveNext())
                    {
                        // When the second sequence is shorter, each missing element is compared
                        // with null. For example, [1,2,3] against [1,2] reports "[Root].X[2]: One
                        // or both of object is null.".
                        var str = internalValueEqual<object>(i1.Current, i2.MoveNext() ? i2.Current : null, argType, string.Format("{0}[{1}]", propertyName, j), root1, hashCodeSet);
                        if (!string.IsNullOrEmpty(str))
                        {
                            errMsg.AppendLine(str);
                        }

                        j++;
                    }

                    // Extra elements in the second sequence are reported the same way, and the
                    // index keeps counting.
                    while (i2.MoveNext())
                    {
                        errMsg.AppendLine(internalValueEqual<object>(null, i2.Current, argType, string.Format("{0}[{1}]", propertyName, j++), root1, hashCodeSet));
                    }

                    return errMsg.ToString();
                }
            }

            // Objects are tracked by GetHashCode only. Any later object with an already seen hash
            // code is treated as compared and reports no difference, which also stops cycles.
            int code = value1.GetHashCode();
            if (hashCodeSet.ContainsKey(code))
            {
                return string.Empty;
            }
            else
            {
                hashCodeSet.Add(code, value1);
            }

            PropertyInfo[] pis = t.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            if (pis.Count() > 0)
            {
                string pName = string.Empty;
                object o1 = null;
                object o2 = null;
                foreach (PropertyInfo pi in pis)
                {
                    pName = string.Format("{0}.{1}", propertyName, pi.Name);
                    o1 = pi.GetValue(value1, null);
                    o2 = pi.GetValue(value2, null);
                    var msg = internalValueEqual<object>(o1, o2, pi.PropertyType, pName, root1, hashCodeSet);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        errMsg.AppendLine(msg);
                    }
                }
            }

            return errMsg.ToString();
        }

        /// <summary>
        /// 获取两个对象之间的差异
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="oldOne">当前对象</param>
        /// <param name="newOne">将要改变的对象</param>
        /// <param name="isChanged">是否有变化</param>
        /// <param name="change">是否应用变更</param>
        /// <returns></returns>
        public static string GetDiff<T>(T oldOne, T newOne, out bool isChanged, bool change = false)
        {
            // Each changed property adds "Name值由[old]改成[new];" and the last ';' is trimmed; for
            // example, Age 3→4 gives "Age值由[3]改成[4]". Properties marked with ExcludeAttribute are
            // skipped. When change is true, oldOne receives the new values.
            StringBuilder sb = new StringBuilder();
            Type type = typeof(T);
            PropertyInfo[] pis = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            isChanged = false;
            foreach (PropertyInfo pi in pis)
            {
                if (pi.GetCustomAttributes(typeof(Lib.CustomeAttribute.ExcludeAttribute), false).Count() > 0)
                {
                    continue;
                }

                object newValue = pi.GetValue(newOne, null);
                object oldValue = pi.GetValue(oldOne, null);
                // A property that goes from a value to null always counts as a change, whatever
                // its type.
                if (newValue == null)
                {
                    if (oldValue != null)
                    {
                        sb.AppendFormat("{0}值由[{1}]改成[null];", pi.Name, oldValue.ToString());
                        if (change)
                        {
                            try
                            {
                                pi.SetValue(oldOne, newValue, null);
                            }
                            catch (Exception ex)
                            {
                                Logger.DefaultFileLogger.LogError(ex);
                            }
                        }

                        if (!isChanged)
                        {
                            isChanged = true;
                        }
                    }
                }
                else
                {
                    bool changed = false;
                    var pt = newValue.GetType();
                    var pTypeFullName = pt.FullName;
                    // The type comes from the new value at runtime, not from the declared property
                    // type.
                    if (pt.IsPrimitive || pt.IsEnum || pTypeFullName.Equals("System.String") || pTypeFullName.Equals("System.Decimal") || pTypeFullName.Equals("System.Guid"))//基本数据类型
                    {
                        if (!newValue.Equals(oldValue))
                        {
                            changed = true;
                        }
                    }
                    else if (pt.IsGenericType)//泛型类型
                    {
                        var gt = pt.GetGenericTypeDefinition();//获得类型定义
                        if (gt == typeof(Nullable<>))
                        {
                            if (!newValue.Equals(oldValue))
                            {
                                changed = true;
                            }
                        }
                    }
                    else
                    {
                        // Only DateTime is compared among the remaining structs. Other structs and
                        // class values never count as changed.
                        if (!pt.IsClass)
                        {
                            switch (pTypeFullName)
                            {
                                case "System.DateTime":
                                    if (oldValue == null)
                                    {
                                        changed = true;
                                    }
                                    else
                                    {
                                        var newDate = (DateTime)newValue;
                                        var oldDate = (DateTime)oldValue;
                                        changed = DateTime.Compare(newDate, oldDate) != 0;
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    if (changed)
                    {
                        sb.AppendFormat("{0}值由[{1}]改成[{2}];", pi.Name, (oldValue == null ? "null" : oldValue.ToString()), newValue.ToString());
                        if (change)
                        {
                            try
                            {
                                pi.SetValue(oldOne, newValue, null);
                            }
                            catch (Exception ex)
                            {
                                Logger.DefaultFileLogger.LogError(ex);
                            }
                        }

                        if (!isChanged)
                        {
                            isChanged = true;
                        }
                    }
                }
            }

            string message = sb.ToString();
            if (isChanged)
            {
                // An unchanged object returns an empty string.
                message = message.TrimEnd(';');
            }

            return message;
        }

        /// <summary>
        /// model的类型比较有多样化
        /// 并不限定于我们的基本类类型
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public static object CreateComplexModel(Type modelType)
        {
            //对于Nullable类型，不能创建实例
            Type tp = modelType;
            // Generic interfaces get concrete types: IDictionary<K,V> becomes Dictionary<K,V>, and
            // IEnumerable/ICollection/IList<T> become List<T>.
            if (modelType.IsGenericType)
            {
                var gt = modelType.GetGenericTypeDefinition();
                if (gt == typeof(IDictionary<,>))
                {
                    tp = typeof(Dictionary<,>).MakeGenericType(modelType.GetGenericArguments());
                }
                else if (gt == typeof(IEnumerable<>) || gt == typeof(ICollection<>) || gt == typeof(IList<>))
                {
                    tp = typeof(List<>).MakeGenericType(modelType.GetGenericArguments());
                }
            }

            // Any other type needs a public parameterless constructor, or Activator throws.
            object model = Activator.CreateInstance(tp);
            return model;
        }

        public static Encoding GetEncodingByName(string encodingStr)
        {
            // Names other than the ones below fall back to ASCII.
            Encoding encoding = Encoding.ASCII;

            // Matching ignores case. A null name throws here.
            string encoding1 = encodingStr.ToUpper();
            switch (encoding1)
            {
                case "UTF-8":
                case "UTF8":
                    encoding = Encoding.UTF8;
                    break;
                case "UNICODE": encoding = Encoding.Unicode;
                    break;
                case "GBK":
                case "CP936":
                    // GBK and CP936 both map to gb2312.
                    encoding = Encoding.GetEncoding("gb2312");
                    break;
            }

            return encoding;
        }

        /// <summary>
        /// 参考EntityFramework 内部方法
        /// 实现类型转换
        /// 特别针对空值,可空类型的支持
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static object ChangeType(Type type, object value)
        {
            // DBNull from data rows becomes null.
            if (value != null && value.GetType().FullName == "System.DBNull")
            {
                return null;
            }
            else if (value == null && type.IsGenericType)
            {
                // A null value with a generic target gives a new instance. For Nullable<T> that
                // instance is null; for List<T> it is an empty list.
                return Activator.CreateInstance(type);
            }
            else if (value == null)
            {
                return null;
            }
            else if (type == value.GetType())
            {
                return value;
            }
            else if (type.IsEnum)
            {
                if (value is string)
                {
                    // Enum.Parse accepts a member name or a numeric string.
                    return Enum.Parse(type, value as string);
                }
                else
                {
                    // Numbers are cast to the enum without checking that the value is defined.
                    return Enum.ToObject(type, value);
                }
            }
            else if (!type.IsInterface && type.IsGenericType)
            {
                // For example, int? from "5": the inner call turns "5" into 5, which is then
                // wrapped.
                Type innerType = type.GetGenericArguments()[0];
                object innerValue = ChangeType(innerType, value);
                return Activator.CreateInstance(type, new object[] { innerValue });
            }
            else if (value is string && type == typeof(Guid))
            {
                return new Guid(value as string);
            }
            else if (value is string && type == typeof(Version))
            {
                return new Version(value as string);
            }
            else if (!(value is IConvertible))
            {
                // Values that are not IConvertible are returned unchanged, even if their type
                // differs from the target.
                return value;
            }
            else if (value.ToString() == string.Empty)
            {
                value = null;
                return value;
            }
            else
            {
                // Convert.ChangeType uses the current culture for strings such as "1,5".
                return Convert.ChangeType(value, type);
            }
        }

        /// <summary>
        /// 内部转换方法
        /// </summary>
        /// <param name="fValue"></param>
        /// <param name="typeFrom"></param>
        /// <param name="typeTo"></param>
        /// <param name="hashCodeSet"></param>
        /// <returns></returns>
        private static object internalConvert(object fValue, Type typeFrom, Type typeTo, IDictionary<int, object> hashCodeSet)
        {
            // hashCodeSet maps a source hash code to the target already built for it. Shared or
            // cyclic references therefore reuse one target.
            if (fValue == null)
            {
                return fValue;
            }

            if (typeTo.IsPrimitive || typeTo.FullName.Equals("System.String"))//基本类型
            {
                // Primitives and strings are passed through as they are. If the source type
                // differs, SetValue fails and the error is logged by the caller.
                return fValue;
            }
            
            
            if (typeTo.IsGenericType)
            {
                var gt = typeTo.GetGenericTypeDefinition();//获得类型定义
                if (gt == typeof(Nullable<>))//如果是可空类型的
                {
                    return fValue;
                }
                else
                {
                    object tValue = CreateComplexModel(typeTo);

                    // The element type comes from an array's element type or from the first
                    // generic argument.
                    Type argFType = typeFrom.IsArray ? typeFrom.GetElementType() : typeFrom.GetGenericArguments()[0];
                    Type argTType = typeTo.GetGenericArguments()[0];
                    int code = fValue.GetHashCode();
                    if (hashCodeSet.ContainsKey(code))
                    {
                        return hashCodeSet[code];
                    }
                    else
                    {
                        // The target is registered before it is filled, so nested references back
                        // to this source resolve to it.
                        hashCodeSet.Add(code, tValue);
                    }

                    if (tValue is IDictionary)
                    {
                        IDictionaryEnumerator d1 = ((IDictionary)fValue).GetEnumerator();
                        while (d1.MoveNext())
                        {
                            ((IDictionary)tValue).Add(internalConvert(d1.Key, argFType, argTType, hashCodeSet), internalConvert(d1.Value, typeFrom.GetGenericArguments()[1], typeTo.GetGenericArguments()[1], hashCodeSet));
                        }

                        return tValue;
                    }

                    IEnumerator i1 = ((IEnumerable)fValue).GetEnumerator();
                    while (i1.MoveNext())
                    {
                        object fvalue = internalConvert(i1.Current, argFType, argTType, hashCodeSet);
                        ((IList)tValue).Add(fvalue);
                    }

                    return tValue;
                }
            }
            else if (typeTo.IsClass)
            {
                object tValue = CreateComplexModel(typeTo);
                var code = fValue.GetHashCode();
                if (hashCodeSet.ContainsKey(code))
                {
                    return hashCodeSet[code];
                }
                else
                {
                    hashCodeSet.Add(code, tValue);
                }

                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
                PropertyInfo[] pfis = typeFrom.GetProperties(flags);
                PropertyInfo[] ptis = typeTo.GetProperties(flags);

                // Iteration runs over the target's properties. A target property with no source
                // match keeps its constructor default.
                foreach (PropertyInfo pt in ptis)
                {
                    var pName = pt.Name;
                    object v = null;
                    PropertyInfo pf = pfis.Where(pr => pr.Name.Equals(pName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (pf != null)
                    {
                        var pv = pf.GetValue(fValue, null);
                        v = internalConvert(pv, pf.PropertyType, pt.PropertyType, hashCodeSet);
                        try
                        {
                            pt.SetValue(tValue, v, null);
                        }
                        catch (Exception ex)
                        {
                            Logger.DefaultFileLogger.LogError(ex);
                        }
                    }
                }

                return tValue;
            }
            else
            {
                // Non-class values such as enums, DateTime and other structs are returned
                // unchanged.
                return fValue;
            }
        }

        /// <summary>
        /// 获取类字段的真实名称
        /// 因为column name
        /// 和字段的名称不一定相同
        /// </summary>
        /// <param name="name"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private static string GetRealName(string name, PropertyInfo e)
        {
            // The first ColumnNameAttribute with a non-empty ColumnName wins; otherwise the given
            // name is kept.
            string attrName = name;
            object[] attrs = e.GetCustomAttributes(typeof(ColumnNameAttribute), false);
            foreach (var attr in attrs)
            {
                ColumnNameAttribute cna = attr as ColumnNameAttribute;
                if (cna != null)
                {
                    if (!string.IsNullOrEmpty(cna.ColumnName))
                    {
                        attrName = cna.ColumnName;
                        break;
                    }
                }
            }

            return attrName;
        }

        /// <summary>
        /// 判断创建对象的类信息是否已经创建
        /// </summary>
        /// <param name="oValue"></param>
        /// <param name="type"></param>
        /// <param name="hashCodeSet"></param>
        /// <returns></returns>
        private static bool IsExistInHashSet(object oValue, Type type, IDictionary<int, object> hashCodeSet)
        {
            bool isExist = false;

            // Leaf types are never recorded and always report false.
            if (type.IsPrimitive || type.FullName.Equals("System.String") || type.FullName.Equals("System.DateTime"))
            {
                return false;
            }

            if (type.IsGenericType)
            {
                var gt = type.GetGenericTypeDefinition();
                if (gt == typeof(Nullable<>))
                {
                    return false;
                }
            }

            // The first call for a hash code records it and returns false, and any later call with
            // that code returns true.
            var code = oValue.GetHashCode();
            if (hashCodeSet.ContainsKey(code))
            {
                isExist = true;
            }
            else
            {
                hashCodeSet.Add(code, oValue);
            }

            return isExist;
        }
    }
}
