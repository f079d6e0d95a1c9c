/*
 * Wraps .NET reflection for several jobs: loading an assembly from a path, resolving a type by
 * name, and reading or writing a property by name. It can also snapshot all properties into a
 * dictionary and create an instance, mapping interface collection types to concrete ones. A failed
 * property lookup is logged through Logger.DefaultFileLogger instead of thrown, and
 * GetPropertyValue then returns an empty string. SetPropertyValue passes each value through
 * ConvertHelper.ChangeType first, so the caller's object can be adapted to the property's declared
 * type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Sunny.Lib;

namespace Sunny.Lib
{
    /// <summary>
    /// 反射帮助类
    /// </summary>
    public class ReflectionHelper
    {
        /// <summary>
        /// 获得程序集(* .dll)
        /// </summary>
        /// <param name="fullPath">程序集绝对路径</param>
        /// <returns>程序集</returns>
        public static Assembly GetAssably(string fullPath)
        {
            //加载fullpath中指定的程序集
            Assembly assable = Assembly.LoadFile(fullPath);

            return assable;
        }

        /// <summary>
        /// 获取程序集中类Type
        /// </summary>
        /// <param name="typeName">命名空间.类型名称</param>
        /// <returns></returns>
        public static Type GetType(string typeName)
        {
            // The false argument makes a failed lookup return null instead of throwing, and true
            // makes the match case-insensitive. A name without an assembly qualifier is searched
            // only in the calling assembly and mscorlib.
            Type type = Type.GetType(typeName,false,true);
            return type;
        }

        /// <summary>
        /// 取属性的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetPropertyValue<T>(T instance, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                Logger.DefaultFileLogger.LogError(new Exception("PropertyName" + CommonErrorConstants.NullOrEmpty));
            }

            // The runtime type of the instance is used, not T, so properties declared only on a
            // derived class are still found. A null instance throws here.
            Type t = instance.GetType();
            string propertyValue = string.Empty;
            PropertyInfo pi = t.GetProperty(propertyName);
            if (pi != null)
            {
                // Convert.ToString turns a null property value into an empty string, so a property
                // holding null and a missing property both give "".
                propertyValue = Convert.ToString(pi.GetValue(instance, null));
            }
            else
            {
                Logger.DefaultFileLogger.LogError(new Exception(string.Format("Not find the Property by the property name:{0}", propertyName)));
            }

            return propertyValue;
        }

        /// <summary>
        /// 设置属性的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance">实例</param>
        /// <param name="propertyName">类的属性</param>
        /// <param name="propertyValue">类的属性的值</param>
        public static void SetPropertyValue<T>(T instance, string propertyName, object propertyValue)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                Logger.DefaultFileLogger.LogError(new Exception(CommonErrorConstants.NullOrEmpty));
            }

            Type t = instance.GetType();
            PropertyInfo pi = t.GetProperty(propertyName);
            if (pi != null)
            {
                // The value is first converted to the property's declared type; for example, a
                // string "5" can be set on an int property.
                pi.SetValue(instance, ConvertHelper.ChangeType(pi.PropertyType, propertyValue), null);
            }
            else
            {
                Logger.DefaultFileLogger.LogError(new Exception(string.Format("Not find the Property by the property name:{0}", propertyName)));
            }
        }

        /// <summary>
        /// 获取类的KeyValue Dictionary
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <param name="flags">获取方式</param>
        /// <returns></returns>
        public static Dictionary<string,object> GetPropertiesKeyValuePairs<T>(T instance, BindingFlags flags)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (instance != null)
            {
                Type type = instance.GetType();
                // flags select which properties appear; for example, Public | Instance gives the
                // public instance properties. Flags without Instance or Static give an empty
                // result.
                PropertyInfo[] propertyInfos = type.GetProperties(flags);
                foreach(PropertyInfo info in propertyInfos)
                {
                    // Keys are property names and values are read now, so later changes to the
                    // instance do not show in the dictionary. Add throws if the same name appears
                    // twice.
                    dic.Add(info.Name, info.GetValue(instance, null));
                }
            }

            return dic;
        }

        /// <summary>
        /// 反射对象
        /// </summary>
        /// <param name="modelType"></param>
        /// <returns></returns>
        public static object CreateModel(Type modelType)
        {
            Type type = modelType;

            // Interfaces cannot be instantiated, so the common collection interfaces are swapped
            // for concrete types with the same type arguments.
            if (modelType.IsGenericType)
            {
                var genericType = modelType.GetGenericTypeDefinition();

                if (genericType == typeof(IDictionary<,>))
                {
                    // For example, IDictionary<string,int> becomes a new empty
                    // Dictionary<string,int>.
                    type = typeof(Dictionary<,>).MakeGenericType(modelType.GetGenericArguments());
                }
                else if (genericType == typeof(IEnumerable<>)
                         || genericType == typeof(ICollection<>)
                         || genericType == typeof(IList<>))
                {
                    // For example, IList<int>, ICollection<int> and IEnumerable<int> all become a
                    // new empty List<int>.
                    type = typeof(List<>).MakeGenericType(modelType.GetGenericArguments());

                }

            }

            // Any other type, including other interfaces, goes straight to
            // Activator.CreateInstance, which needs a public parameterless constructor.
            return Activator.CreateInstance(type);
        }
    }
}
