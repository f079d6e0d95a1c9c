/*
 * Tests the XML store: adding, updating and deleting serialized tool records at XPath locations,
 * the failure messages for a missing file or node, serializer round trips through strings, files
 * and XPath queries, node and attribute lookups, tag renaming and a serializable dictionary. Each
 * test builds its own temp file through ToolsFile or Path.GetTempFileName. Test parallelization is
 * switched off for the whole assembly, because the tests here and in the system tests share
 * registry keys, environment variables and the static default logger.
 */
using System.Collections.Generic;
using System.IO;
using Sunny.Lib;
using Sunny.Lib.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sunny.Tests
{
    public class XmlStoreTests
    {
        /// <summary>
        /// Writes a temp file whose ToolInfos root holds the given raw XML, empty when no body is
        /// given.
        /// </summary>
        private static string ToolsFile(string body = "")
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<ToolInfos>" + body + "</ToolInfos>");
            return file;
        }

        [Fact]
        public void AddUpdateDeleteAToolInAFile()
        {
            string file = ToolsFile();

            // XPath1 names the parent the new record is appended under, while XPath takes an Id to
            // address one record and XPath2 selects every record.
            Assert.Equal(ResultStatus.Success, XMLHelper.Add(new ToolInfo { Id = "7", ToolName = "a.exe" }, file, ToolInfo.XPath1).Status);
            Assert.Equal("a.exe", XMLSerializerHelper.DeserializeByXPath<ToolInfo>(string.Format(ToolInfo.XPath, "7"), file).ToolName);

            XMLHelper.Update(new ToolInfo { Id = "7", ToolName = "b.exe" }, file, string.Format(ToolInfo.XPath, "7"));
            Assert.Equal("b.exe", XMLSerializerHelper.DeserializeByXPath<ToolInfo>(string.Format(ToolInfo.XPath, "7"), file).ToolName);

            XMLHelper.Delete(file, string.Format(ToolInfo.XPath, "7"));
            // After the delete, the query for all records finds nothing left.
            Assert.Empty(XMLSerializerHelper.DeserializeListByXPath<ToolInfo>(ToolInfo.XPath2, file));
        }

        [Fact]
        public void EachChangeOfAMissingFileFailsWithNotExist()
        {
            string missing = Path.Combine(Path.GetTempPath(), "no-such-tools.xml");
            // Every change to a file that is not there fails with the same "<path> not exist"
            // text.
            foreach (ResultMessage result in new[]
            {
                XMLHelper.Add(new ToolInfo(), missing, ToolInfo.XPath1),
                XMLHelper.Update(new ToolInfo(), missing, ToolInfo.XPath1),
                XMLHelper.Delete(missing, ToolInfo.XPath1),
            })
            {
                Assert.Equal(ResultStatus.Failed, result.Status);
                Assert.Equal(missing + " not exist", result.ResultDescription);
            }
        }

        [Fact]
        public void AddOrUpdateOfAMissingNodeFailsAndLeavesTheFileAlone()
        {
            string file = ToolsFile();
            string before = File.ReadAllText(file);

            foreach (ResultMessage result in new[] { XMLHelper.Add(new ToolInfo { Id = "1" }, file, "/Nothing"), XMLHelper.Update(new ToolInfo { Id = "1" }, file, "/Nothing") })
            {
                Assert.Equal(ResultStatus.Failed, result.Status);
                Assert.Equal("/Nothing not exist in " + file, result.ResultDescription);
            }
            // The failed calls must leave the file byte-for-byte as it was.
            Assert.Equal(before, File.ReadAllText(file));
        }

        [Fact]
        public void SerializerRoundTripsThroughMemoryFileAndXPath()
        {
            var tool = new ToolInfo { Id = "1", ToolName = "a.exe", ToolPath = "C:\\a" };
            Assert.Equal("a.exe", XMLSerializerHelper.DeserializeFromMemory<ToolInfo>(XMLSerializerHelper.SerializeToMemory(tool)).ToolName);
            // The overloads that take a Type instead of a generic argument must round-trip the
            // same way.
            Assert.Equal("a.exe", ((ToolInfo)XMLSerializerHelper.DeserializeFromMemory(XMLSerializerHelper.SerializeToMemory(tool, typeof(ToolInfo)), typeof(ToolInfo))).ToolName);

            string file = Path.GetTempFileName();
            XMLSerializerHelper.SerializeToFile(new List<string> { "x", "y" }, file);
            Assert.Equal(new[] { "x", "y" }, XMLSerializerHelper.DeserializeFromFile<List<string>>(file));

            string tools = ToolsFile("<ToolInfo><Id>1</Id></ToolInfo><ToolInfo><Id>2</Id></ToolInfo>");
            Assert.Equal(2, XMLSerializerHelper.DeserializeListByXPath<ToolInfo>(ToolInfo.XPath2, tools).Count);
            // An XPath that matches no record gives null rather than throwing.
            Assert.Null(XMLSerializerHelper.DeserializeByXPath<ToolInfo>(string.Format(ToolInfo.XPath, "9"), tools));

            string one = ToolsFile("<ToolInfo><Id>1</Id><ToolName>old</ToolName></ToolInfo>");
            // The text of every node at the XPath is replaced with "new" before the whole document
            // is deserialized as ToolInfos.
            ToolInfo updated = XMLSerializerHelper.DeserializeFromUpdatedFile<ToolInfos>("/ToolInfos/ToolInfo/ToolName", "new", one).ToolInfo[0];
            Assert.Equal("new", updated.ToolName);
        }

        [Fact]
        public void UtilityReadsNodeTextsAttributesAndKeys()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<r><a>3</a><a>4</a><b a=\"5\" k=\"v\">x</b></r>");

            // Finds elements by name; the "a" attribute on b is not counted here.
            Assert.Equal(new[] { "3", "4" }, XMLHelperUtility.GetXML_XmlNodeReader("a", file));
            // Unlike the reader above, this also collects attribute values with the same name, so
            // 5 from b's attribute is added.
            Assert.Equal(new[] { "3", "4", "5" }, XMLHelperUtility.GetSpecialColumn("a", file));
            Assert.Equal(new[] { "x" }, XMLHelperUtility.GetSpecialNodeValues("/r/b", file));
            // A key matches either an element's text or an attribute's value, as the a and k
            // checks show.
            Assert.True(XMLHelperUtility.IsExistKeyValue("a", "4", file));
            Assert.True(XMLHelperUtility.IsExistKeyValue("k", "v", file));
            Assert.False(XMLHelperUtility.IsExistKeyValue("a", "9", file));
        }

        [Fact]
        public void ModifyNodeNameRenamesOpenAndCloseTagsOrRefusesBlankNames()
        {
            string file = Path.GetTempFileName();
            // The file mixes an exact "old" element spanning two lines, an element whose name only
            // starts with "old", and a self-closing "old".
            File.WriteAllText(file, "<r>\n<old>line one\nline two</old><older a=\"1\">x</older><old/>\n</r>");

            Assert.Equal(ResultStatus.Success, XMLHelperUtility.Modify_XmlNodeName("old", "new", file).Status);
            // Both the multi-line element and the self-closing one are renamed, keeping their text
            // and an empty value.
            Assert.Equal(new[] { "line one\nline two", "" }, XMLHelperUtility.GetSpecialNodeValues("/r/new", file));
            // An element whose name merely begins with the old name is left alone.
            Assert.Equal(new[] { "x" }, XMLHelperUtility.GetSpecialNodeValues("/r/older", file));

            // A blank old name is refused, and so is a file that does not exist.
            ResultMessage blank = XMLHelperUtility.Modify_XmlNodeName(" ", "new", file);
            Assert.Equal(ResultStatus.Failed, blank.Status);
            Assert.Equal(ResultStatus.Failed, XMLHelperUtility.Modify_XmlNodeName("new", "x", Path.Combine(Path.GetTempPath(), "none.xml")).Status);
        }

        [Fact]
        public void SerializableDictionaryWritesAndReadsBack()
        {
            var source = new XmlSerializableDictionary<string, int> { { "a", 1 }, { "b", 2 } };
            string xml = XMLSerializerHelper.SerializeToMemory(source);

            var written = new System.Xml.XmlDocument();
            written.LoadXml(xml);
            // Each entry is written as an item holding a key and a value element, each wrapping
            // the type's own element name.
            Assert.Equal("2", written.SelectSingleNode("//item[key/string='b']/value/int").InnerText);

            var back = XMLSerializerHelper.DeserializeFromMemory<XmlSerializableDictionary<string, int>>(xml);
            Assert.Equal(2, back["b"]);
            Assert.Equal(2, back.Count);

            // XmlSerializer refuses a Dictionary: written and read back through the DataContractSerializer
            var counts = new Dictionary<string, int> { { "a", 1 } };
            string fallback = XMLSerializerHelper.SerializeToMemory(counts, counts.GetType());
            Assert.Equal(1, XMLSerializerHelper.DeserializeFromMemory<Dictionary<string, int>>(fallback)["a"]);
            Assert.Equal(1, ((Dictionary<string, int>)XMLSerializerHelper.DeserializeFromMemory(fallback, counts.GetType()))["a"]);
        }
    }

    /// <summary>
    /// Deserialization target for the whole tools file; XmlElement makes each list item a direct
    /// ToolInfo child of the root with no wrapping element, matching what ToolsFile writes.
    /// </summary>
    public class ToolInfos
    {
        [System.Xml.Serialization.XmlElement("ToolInfo")]
        public List<ToolInfo> ToolInfo { get; set; }
    }
}
