/*
 * Reads and edits XML files by element or attribute name rather than by a fixed shape. Each read
 * method loads the whole file into an XmlDocument with XmlResolver set to null. It then either
 * walks every node in document order through an XmlNodeReader or runs an XPath query, collecting
 * text or attribute values. Modify_XmlNodeName works on the raw text instead, renaming tags line
 * by line with regular expressions and re-parsing the result before writing it back. Element and
 * attribute names are compared case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Sunny.Lib
{
    public class XMLHelperUtility
    {
        /// <summary>
        /// this method only get the iterative attribute reading node,for example
        /// <xmlfile>
        /// <a>3</a>
        /// <a>4</a>
        /// </xmlfile>
        /// only will get the twice a which has value 3 and 4 as content node
        /// 
        /// 
        /// 这种属性值得是文本型获取，包括但不限于这种获取形式<node>nodevalue</node>的文本values
        /// 如果是想获取对象属性用于特定查找，请参考该项目那个field
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="xmlFullPath"></param>
        /// <returns></returns>
        public static List<string> GetXML_XmlNodeReader(string keyName, string xmlFullPath)
        {
            List<string> Result = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlFullPath);

            // For a matching element the reader steps one node further and keeps its value only if
            // it is text, so <a>3</a> gives "3" while <a><b>3</b></a> gives nothing for "a"; the
            // node consumed by that extra Read is not itself tested by the loop.
            XmlNodeReader reader = new XmlNodeReader(doc);
            while (reader.Read())
            {
                //type==element && name==keyName read content from next item
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals(keyName))
                {
                    reader.Read();
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        Result.Add(reader.Value);
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// basiclly when you call this method you actually are iterative reading all defined feild's value 
        /// the keyName convention:
        /// 1: get like <node>value</node>
        /// so you would like to call this method like this
        /// GetSpecialColumn("node",xmlpath);
        /// 
        /// 2: get like <node attribute1="attrbutevalue1" attribute2="attrbutevalue2">value</node>
        /// so you would like to call this method like this
        /// GetSpecialColumn("attribute1",xmlpath) or  GetSpecialColumn("attribute2",xmlpath)
        /// 
        /// 使用方式
        /// 如果你有类似下方面的xml格式，你希望获取所有node的项，那么需要
        /// GetSpecialColumn("node",xmlpath)
        /// 如果你希望获取所有nodevalue的项
        /// GetSpecialColumn("node",xmlpath)
        ///<xmlfile>
        /// <a>nodevalue</a> 
        ///</xmlfile>
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="xmlFullPath"></param>
        /// <returns></returns>
        public static List<string> GetSpecialColumn(string keyName, string xmlFullPath)
        {
            List<string> Result = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlFullPath);

            XmlNodeReader reader = new XmlNodeReader(doc);
            while (reader.Read())
            {
                // An element named keyName contributes its direct text, and any other element
                // contributes its keyName attribute when that is present and non-empty. For <n
                // id="1">x</n>, "n" gives "x" and "id" gives "1"; an element named keyName is not
                // checked for such an attribute.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName.Equals(keyName))
                    {
                        //type==element && name==keyName read content from next item
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            Result.Add(reader.Value);
                        }
                    }
                    else
                    {
                        string attriValue = reader.GetAttribute(keyName);
                        if (!string.IsNullOrEmpty(attriValue))
                        {
                            Result.Add(attriValue);
                        }
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Each node matched by xPath adds its InnerText, which joins all descendant text, e.g.
        /// &lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;c&gt;2&lt;/c&gt;&lt;/a&gt; gives "12"; a query that
        /// matches nothing returns an empty list.
        /// </summary>
        public static List<string> GetSpecialNodeValues(string xPath,string xmlFullPath)
        {
            List<string> Result = new List<string>();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlFullPath);

            XmlNodeList list = doc.SelectNodes(xPath);
            foreach (XmlNode item in list)
            {
                Result.Add(item.InnerText);
            }

            return Result;
        }

        public static bool IsExistKeyValue(string keyName, string keyValue, string xmlFullPath)
        {
            bool Result = false;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlFullPath);

            XmlNodeReader reader = new XmlNodeReader(doc);
            while (reader.Read())
            {
                // Element text is compared ignoring case, attribute values case-sensitively, and
                // the walk stops at the first hit; keyValue must be non-null once a matching
                // element with text is met, since Equals is called on it.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName.Equals(keyName))
                    {
                        //type==element && name==keyName read content from next item
                        reader.Read();
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            if (keyValue.Equals(reader.Value, StringComparison.OrdinalIgnoreCase))
                            {
                                Result = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        string attriValue = reader.GetAttribute(keyName);
                        if (!string.IsNullOrEmpty(attriValue) && attriValue.Equals(keyValue))
                        {
                            Result = true;
                            break;
                        }
                    }
                }
            }
            return Result;
        }

        public static ResultMessage Modify_XmlNodeName(string oldName, string newName, string xmlFileFullPath)
        {
            ResultMessage result = new ResultMessage();

            // Whitespace-only names are rejected too, and both checks return before the file is
            // opened.
            if (string.IsNullOrEmpty(oldName) || string.IsNullOrWhiteSpace(oldName))
            {
                result.Status = ResultStatus.Failed;
                result.ResultDescription = "Old name could not be null/empty/whitespace";
                return result;
            }
            if (string.IsNullOrEmpty(newName) || string.IsNullOrWhiteSpace(newName))
            {
                result.Status = ResultStatus.Failed;
                result.ResultDescription = "New name could not be null/empty/whitespace";
                return result;
            }

            oldName = oldName.Trim();
            newName = newName.Trim();

            // Names that are equal after trimming need no rewrite, so the file is neither read nor
            // written.
            if (oldName.Equals(newName, StringComparison.Ordinal))
            {
                result.Status = ResultStatus.Success;
                return result;
            }

            try
            {
                //读取文件
                StreamReader sr = new StreamReader(xmlFileFullPath);
                string text;

                // the name ends at a space, '/', '>' or the end of the line: longer names that begin with it stay
                Regex oldNameForXmlFlags = new Regex("<" + Regex.Escape(oldName) + @"(?=[\s/>]|$)");
                // The closing-tag lookahead leaves out '/', since only whitespace or '>' can
                // follow a closing tag's name; with oldName "Item" it rewrites "</Item>" but not
                // "</ItemList>".
                Regex oldNameForXmlFLagsClose = new Regex("</" + Regex.Escape(oldName) + @"(?=[\s>]|$)");

                string newNameForXmlFlags = "<" + newName;
                string newNameForXmlFlagsClose = "</" + newName;

                bool isReplace = false;

                StringBuilder sb = new StringBuilder();
                while ((text = sr.ReadLine()) != null)
                {
                    // Both patterns run on every line, so "<Item>a</Item>" has both tags renamed,
                    // e.g. to "<Entry>a</Entry>" for newName "Entry"; text and attribute values
                    // change only if they contain "<" directly followed by the old name.
                    if (oldNameForXmlFlags.IsMatch(text))
                    {
                        text = oldNameForXmlFlags.Replace(text, newNameForXmlFlags);
                        isReplace = true;
                    }
                    if (oldNameForXmlFLagsClose.IsMatch(text))
                    {
                        text = oldNameForXmlFLagsClose.Replace(text, newNameForXmlFlagsClose);
                        isReplace = true;
                    }
                    sb.AppendLine(text);
                }
                // The reader is released before Save so that the same path can be overwritten.
                sr.Dispose();
                // LoadXml re-parses the rewritten text, so a result that is not well-formed throws
                // into the catch and the file keeps its old content; with no replacement the file
                // is not touched at all.
                if (isReplace)
                {
                    XmlDocument ldoc = new XmlDocument();
                    ldoc.XmlResolver = null;
                    ldoc.LoadXml(sb.ToString());
                    ldoc.Save(xmlFileFullPath);
                }
            }
            catch (Exception ex)
            {
                result.Status = ResultStatus.Failed;
                // ResultDescription has not been set on this path, so concatenation treats it as
                // empty and the description becomes the message followed by the stack trace.
                result.ResultDescription = result.ResultDescription + ex.Message + ex.StackTrace;
                return result;
            }

            result.Status = ResultStatus.Success;
            return result;
        }
    }
}
