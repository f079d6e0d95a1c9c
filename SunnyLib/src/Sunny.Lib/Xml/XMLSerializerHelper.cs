/*
 * Converts objects to and from XML text, files and selected nodes of XML files, mostly with
 * XmlSerializer. The object/Type SerializeToMemory overload and both DeserializeFromMemory
 * overloads retry with DataContractSerializer when XmlSerializer throws, so types XmlSerializer
 * rejects can still round-trip in the data contract format. The XPath methods load a file into an
 * XmlDocument and deserialize the OuterXml of the matched nodes. XMLHelper and HttpRequestHistory
 * use these methods to store and read records. XmlSerializableDictionary lets XmlSerializer write
 * a dictionary as item/key/value elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.Serialization;

namespace Sunny.Lib
{
    /// <summary>
    /// this class contains all avaliable xml serialize function
    /// including 
    /// serialize instance to string
    /// deserialize to instance
    /// serialize to file
    /// deserialize from file
    /// deserialize from xnl node to instance
    /// deserialize from a xml node list according to an xpath and xmlfile path to a instance list
    /// </summary>
    public static class XMLSerializerHelper
    {
        /// <summary>
        /// used to omit the namespace,you can also define namespace
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="ns"></param>
        /// <param name="omitXmlDeclaration"></param>
        /// <returns></returns>
        public static string SerializeToMemory<T>(T instance, XmlSerializerNamespaces ns = null, bool omitXmlDeclaration = true)
        {
            // A null instance fails with ArgumentException before any writer is created.
            if (instance == null)
                throw new ArgumentException("Serize object is null");
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding
            // xmlns:xsi and xmlns:xsd to the root, so the fragment carries no extra declarations
            // when XMLHelper inserts it into another document.
            if (null == ns)
            {
                ns = new XmlSerializerNamespaces();
                ns.Add("", "");
            }
            StringBuilder sb = new StringBuilder();
            // Omitting the declaration by default lets the text be loaded and imported as a single
            // node; when it is kept, it names UTF-16 because the writer targets a StringBuilder.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                OmitXmlDeclaration = omitXmlDeclaration,
                Indent = true,
            };

            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                using (XmlDictionaryWriter w = XmlDictionaryWriter.CreateDictionaryWriter(writer))
                {
                    XmlSerializer s = new XmlSerializer(typeof(T));
                    //Defining the root type,this is because  
                    //of the limitations of xml serializer,because if xmlserializer take interface as the type it would have cyclic 
                    //reference errors,that's why you can't serilize a object graph.
                    s.Serialize(w, instance, ns);
                }
            }
            // The text is read only after both writers are disposed, which flushes their pending
            // output into sb.
            return sb.ToString();
        }

        /// <summary>
        /// 序列化为字符串，根据type for List<string> etc.
        /// </summary>
        /// <param name="objectToBeSerialized"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string SerializeToMemory(object objectToBeSerialized, Type type)
        {
            UTF8Encoding uTF8Encoding = new UTF8Encoding();
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                xmlSerializer.Serialize(memoryStream, objectToBeSerialized);
            }
            catch (Exception)
            {
                // XmlSerializer can fail when it is constructed for an unsupported type or midway
                // through writing; truncating drops any partial output, so the stream holds a
                // single document in one format.
                memoryStream.SetLength(0);
                DataContractSerializer dataContractSerializer = new DataContractSerializer(type);
                dataContractSerializer.WriteObject(memoryStream, objectToBeSerialized);
            }
            StringBuilder stringBuilder = new StringBuilder();
            byte[] bytes = memoryStream.ToArray();
            // The bytes are decoded as UTF-8, the encoding both serializers use when writing to a
            // stream.
            stringBuilder.Append(uTF8Encoding.GetString(bytes));
            return stringBuilder.ToString();
        }

        public static void SerializeToFile<T>(T objectToBeSerialized, string filePath)
        {
            XmlSerializer formatter = new XmlSerializer(typeof(T));
            // FileMode.Create replaces any existing file, so afterwards the file holds only this
            // object.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                formatter.Serialize(fs, objectToBeSerialized);
            }
        }

        public static T DeserializeFromMemory<T>(string serializedXml)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(serializedXml);
            MemoryStream stream = new MemoryStream(bytes);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(stream);
            }
            catch (Exception)
            {
                // The first attempt may have consumed part of the stream, so it is rewound before
                // the fallback; if DataContractSerializer also fails, its exception reaches the
                // caller.
                stream.Position = 0;
                DataContractSerializer dataContractSerializer = new DataContractSerializer(typeof(T));
                return (T)dataContractSerializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Non-generic counterpart of the method above for types known only at run time, with the
        /// same UTF-8 encoding, fallback and rewind.
        /// </summary>
        public static object DeserializeFromMemory(string serializedXml, Type type)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(serializedXml);
            MemoryStream stream = new MemoryStream(bytes);
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                return xmlSerializer.Deserialize(stream);
            }
            catch (Exception)
            {
                stream.Position = 0;
                DataContractSerializer dataContractSerializer = new DataContractSerializer(type);
                return dataContractSerializer.ReadObject(stream);
            }
        }


        public static T DeserializeFromFile<T>(string filePath)
        {   
            XmlSerializer formatter = new XmlSerializer(typeof(T));
            // FileShare.Read lets other readers keep the file open meanwhile; a missing file
            // throws instead of returning default.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (T)formatter.Deserialize(fs);
            }
        }

        public static T DeserializeByXPath<T>(string xpath, string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            // Only the first match is used, and its element name must be the root name
            // XmlSerializer expects for T; a <History> node works for HttpRequestHistory because
            // of its XmlRoot attribute. When nothing matches the result is default(T), which is
            // null for classes.
            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            if (node != null)
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(new StringReader(node.OuterXml));
            }

            return default(T);
        }

        // xpath for the child node of a tree with one certain node's descend
        public static List<T> DeserializeListByXPath<T>(string xpath, string filePath)
        {
            // Returns a list even when nothing matches, then empty. One serializer is reused for
            // every node, each node is read from its own OuterXml, and results that come back null
            // are skipped.
            List<T> instanceList = new List<T>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);
            XmlNodeList nodeList = xmlDoc.SelectNodes(xpath);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            T target;
            foreach (XmlNode node in nodeList)
            {
                target = (T)xmlSerializer.Deserialize(new StringReader(node.OuterXml));
                if (null != target)
                {
                    instanceList.Add(target);
                }
            }

            return instanceList;
        }

        public static T DeserializeFromUpdatedFile<T>(string xpath, string value, string filePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);

            XmlNode node = xmlDoc.SelectSingleNode(xpath);
            if (node == null)
            {
                return default(T);
            }
            // The change stays in memory and the file is never saved. Setting InnerText replaces
            // all of the node's children with that text, and then the whole document, not the
            // node, is deserialized, so T must match the file's root element.
            node.InnerText = value;

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            T instance = (T)xmlSerializer.Deserialize(new StringReader(xmlDoc.OuterXml));
            return instance;
        }
    }

    /// <summary>
    /// Each entry is written as an item element holding a key and a value element; key and value
    /// each go through their own XmlSerializer, so a string key appears as
    /// &lt;key&gt;&lt;string&gt;a&lt;/string&gt;&lt;/key&gt;.
    /// </summary>
    public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        const string ItemNodeName = "item";
        const string KeyNodeName = "key";
        const string ValueNodeName = "value";

        /// <summary>
        /// Copies the entries of source into the new dictionary.
        /// </summary>
        public XmlSerializableDictionary(IDictionary<TKey, TValue> source) : base(source) { }
        public XmlSerializableDictionary() : base() { }

        /// <summary>
        /// Returning null is what IXmlSerializable expects here.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // An empty container such as <d/> has no end tag, so the method stops after reading
            // past it; entering the loop would consume whatever follows.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // Loops until the container's end tag; MoveToContent skips whitespace between items,
            // so the test sees either the next item or that end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ItemNodeName);

                reader.ReadStartElement(KeyNodeName);
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement(ValueNodeName);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Dictionary.Add throws ArgumentException on a duplicate key, so XML with repeated
                // keys fails to load.
                this.Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }

            // Consumes the container's end tag and leaves the reader after the dictionary, as
            // XmlSerializer expects.
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");

            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Only the items are written here, since the caller's serializer writes the
            // surrounding element; items follow the dictionary's enumeration order.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement(ItemNodeName);

                writer.WriteStartElement(KeyNodeName);
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement(ValueNodeName);
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }

}
