using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Sunny.Lib
{
    /// <summary>
    /// Provides static methods for common XML tasks:
    /// adding, updating and deleting nodes of an xml file selected by xpath.
    /// </summary>
    public class XMLHelper
    {

        /// <summary>
        /// add object to xml,the new object as the last item  
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <param name="xmlFileFullPath"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static ResultMessage Add<T>(T instance,string xmlFileFullPath,string xpath)
        {
            ResultMessage result = new ResultMessage();
            result.Status = ResultStatus.Success;

            bool needSave = false;
            if (!File.Exists(xmlFileFullPath))
            {
                string msg = string.Format("{0} not exist", xmlFileFullPath);
                result.Status = ResultStatus.Failed;
                result.ResultDescription = msg;
                return result;
            }
            
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, external DTDs and entities are not fetched while the file
            // loads.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullPath);
            // xpath names the parent that receives the new node, not the node itself.
            XmlNode parentNode = xmlDoc.SelectSingleNode(xpath);

            string xmlString = XMLSerializerHelper.SerializeToMemory(instance, null, true);
            // The node is parsed in a separate document and imported, because a node owned by
            // another document cannot be appended.
            XmlNode newObjNode = GetXmlNodeFromString(xmlString, xmlDoc);

            if (parentNode != null)
            {
                parentNode.AppendChild(newObjNode);
                needSave = true;
            }
            else
            {
                // When the parent is missing, the result is Failed and the file is not saved.
                result.Status = ResultStatus.Failed;
                result.ResultDescription = string.Format("{0} not exist in {1}", xpath, xmlFileFullPath);
            }

            if (needSave)
            {
                xmlDoc.Save(xmlFileFullPath);
            }

            return result;
        }

        /// <summary>
        /// Update the node base on the xpath which is the path of tarrget node's parent node
        /// the instance will as a innerxml for the parent node.
        /// this method will direct to replace the parent node's inner xml by instance object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <param name="xmlFileFullPath"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static ResultMessage Update<T>(T instance, string xmlFileFullPath, string xpath)
        {
            ResultMessage result = new ResultMessage();
            result.Status = ResultStatus.Success;

            bool needSave = false;
            if (!File.Exists(xmlFileFullPath))
            {
                string msg = string.Format("{0} not exist", xmlFileFullPath);
                result.Status = ResultStatus.Failed;
                result.ResultDescription = msg;
                return result;
            }

            string xmlString = XMLSerializerHelper.SerializeToMemory(instance, null, true);
            // Only the inner XML of the serialized root is kept. For example,
            // <XMLFileInfo><FileName>a</FileName></XMLFileInfo> sets the parent's content to
            // <FileName>a</FileName>.
            string newObjNode = GetInnerXmlString(xmlString);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullPath);
            XmlNode parentNode = xmlDoc.SelectSingleNode(xpath);

            if (parentNode != null)
            {
                // All previous children of the parent are discarded.
                parentNode.InnerXml = newObjNode;
                needSave = true;
            }
            else
            {
                result.Status = ResultStatus.Failed;
                result.ResultDescription = string.Format("{0} not exist in {1}", xpath, xmlFileFullPath);
            }

            if (needSave)
            {
                xmlDoc.Save(xmlFileFullPath);
            }

            return result;
        }

        public static ResultMessage Delete(string xmlFileFullPath, string xpath)
        {
            ResultMessage result = new ResultMessage();
            result.Status = ResultStatus.Success;

            bool needSave = false;
            if (!File.Exists(xmlFileFullPath))
            {
                string msg = string.Format("{0} not exist", xmlFileFullPath);
                result.Status = ResultStatus.Failed;
                result.ResultDescription = msg;
                return result;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFileFullPath);

            // Every matching node is removed. No match still returns Success and leaves the file
            // untouched.
            XmlNodeList nodeArray = xmlDoc.SelectNodes(xpath);
            if (nodeArray != null && nodeArray.Count > 0)
            {
                foreach (XmlNode node in nodeArray)
                {
                    node.ParentNode.RemoveChild(node);
                    needSave = true;
                }
            }

            if (needSave)
            {
                xmlDoc.Save(xmlFileFullPath);
            }

            return result;
        }


        /// <summary>
        /// get innerXml from full node string
        /// </summary>
        /// <param name="xmlNodeString"></param>
        /// <returns></returns>
        private static string GetInnerXmlString(string xmlNodeString)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlNodeString);
            // FirstChild must be the serialized root element for this to return the object's
            // members.
            return doc.FirstChild.InnerXml;
        }

        /// <summary>
        /// Gets the xml node from the given xml string and xml doc.
        /// </summary>
        /// <param name="xmlNodeString">The string representation of the xmlnode.</param>
        /// <param name="xmlDoc">The XmlDocument object to import the XmlNode into.</param>
        /// <returns></returns>
        private static XmlNode GetXmlNodeFromString(string xmlNodeString, XmlDocument xmlDoc)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlNodeString);

            using (StringReader sr = new StringReader(xmlNodeString))
            {
                using (XmlReader xr = System.Xml.XmlReader.Create(sr))
                {
                    // ReadNode takes the first node of the string. ImportNode with deep set to
                    // true copies it and all its descendants into the target document.
                    XmlNode xmlNode = doc.ReadNode(xr);
                    return xmlDoc.ImportNode(xmlNode, true);
                }

            }
        }
    }


}
