/*
 * Splits delimited text lines into column values and keeps only the columns named in a required
 * list. Three static settings drive every call and must be assigned beforehand: the full header
 * list, the required subset and the split characters. ParseRowLine cleans the line, checks its
 * column count against the header, and returns the required values in header order.
 * ParseRowLIne<T> calls it and copies those values by reflection into properties of a new T, named
 * after the required columns.
 */
namespace Sunny.Lib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 记录行解析帮助类
    /// </summary>
    public class ParseTextFileHelper
    {
        //Reference headers
        /// <summary>
        /// 记录文件的头部信息.
        /// </summary>
        public static string[] HeaderColumnList;

        //Need columns list
        /// <summary>
        /// 记录文件头部——需要读取的列.
        /// </summary>
        public static string[] NeedHeaderColumnList;

        //Split chars
        /// <summary>
        /// 记录文件头部切分方式.
        /// </summary>
        public static char[] SplitChars;

        /// <summary>
        /// 对行的数据内容进行预处理,处理 符号 单引号等特殊字符.
        /// </summary>
        /// <param name="line">一行数据.</param>
        /// <returns>处理后的一行数据.</returns>
        private static string preProcess(string line)
        {
            // Removes every double quote and square bracket before splitting, so a line like
            // "[a]","b" with a comma separator becomes a,b.
            return line.Replace("\"", string.Empty).Replace("]", string.Empty).Replace("[", string.Empty);
        }

        /// <summary>
        /// 将记录行解析成字符串数组
        /// </summary>
        /// <param name="line">一行数据.</param>
        /// <param name="parseResult">ref 解析结果.</param>
        /// <returns>解析结果文本.</returns>
        public static string[] ParseRowLine(string line, ref string parseResult)
        {
            List<string> columnValueList = new List<string>();
            if (string.IsNullOrEmpty(line))
            {
                parseResult = "Space line";
                return null;
            }

            line = preProcess(line);
            // HeaderColumnList is static and shared by every caller, so it sets the expected width
            // of every row.
            int referHeaderCount = ParseTextFileHelper.HeaderColumnList.Count();

            string[] arrayValue = line.Split(ParseTextFileHelper.SplitChars);
            // A row is rejected when its width differs from the header's. For example, a 3-column
            // header and a line that splits into 4 parts give null and this message.
            if (arrayValue.Count() != referHeaderCount)
            {
                parseResult = "Row line columns != Header line columns";
                return null;
            }

            // Header names are matched case-insensitively against the required list. With header
            // [Id, Name, Age] and required [age, id], the result holds the Id and Age values, in
            // header order.
            for (int k = 0; k < ParseTextFileHelper.HeaderColumnList.Count(); k++)
            {
                //如果头部列存在于字典列表中
                if (ParseTextFileHelper.NeedHeaderColumnList.Where(s => ParseTextFileHelper.HeaderColumnList[k].Equals(s, StringComparison.OrdinalIgnoreCase)).Count() > 0)
                {
                    //解析此数据, 由头部列向数据列转换
                    try
                    {
                        columnValueList.Add(arrayValue[k]);
                    }
                    catch (Exception ex)
                    {
                        parseResult = ex.ToString();
                        return null;
                    }
                }
            }

            // When no header column is required, this is an empty array rather than null.
            return columnValueList.ToArray();
        }

        /// <summary>
        /// 将记录行解析成字符串数组
        /// </summary>
        /// <param name="line">文件一行</param>
        /// <returns>返回的泛型类</returns>
        public T ParseRowLIne<T>(string line) where T : new()
        {
            string parseResult = string.Empty;
            // On a blank or malformed line the reason is stored in parseResult and then discarded,
            // and default(T) is returned.
            string[] columnValues = ParseRowLine(line, ref parseResult);
            if (columnValues == null)
            {
                return default(T);
            }

            //需要的列按头部顺序对应解析出的值
            string[] needColumns = ParseTextFileHelper.HeaderColumnList.Select(h => ParseTextFileHelper.NeedHeaderColumnList.FirstOrDefault(s => h.Equals(s, StringComparison.OrdinalIgnoreCase))).Where(s => s != null).ToArray();
            T t = new T();
            // needColumns is built in header order, the same order ParseRowLine used, so the k-th
            // value belongs to the k-th required name. Each value is passed as a string, spelled
            // as it appears in the required list.
            for (int k = 0; k < columnValues.Length; k++)
            {
                ReflectionHelper.SetPropertyValue<T>(t, needColumns[k], columnValues[k]);
            }

            return t;
        }
    }
}
