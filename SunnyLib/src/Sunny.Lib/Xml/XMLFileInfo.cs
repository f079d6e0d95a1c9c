using System;

namespace Sunny.Lib.Xml
{
    /// <summary>
    /// One entry of the root xml file: one tab and its tools file
    /// </summary>
    [Serializable]
    public class XMLFileInfo
    {
        /// <summary>
        /// {0} takes a file name to select a single entry by its FileName child. XPath1 selects the
        /// root, and XPath2 selects every entry.
        /// </summary>
        public static string XPath = "/XMLFileInfos/XMLFileInfo[FileName='{0}']";
        public static string XPath1 = "/XMLFileInfos";
        public static string XPath2 = "/XMLFileInfos/XMLFileInfo";

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public XMLFileInfo() { }
        public XMLFileInfo(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }
    }
}
