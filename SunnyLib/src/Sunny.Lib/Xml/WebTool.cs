/*
 * Describes a categorised web link; XPath keeps only entries whose Enabled child reads "true", the
 * lowercase form XmlSerializer writes for booleans.
 */
using System.Xml.Serialization;

namespace Sunny.Lib.Xml
{
    [XmlRoot("WebTool")]
    public class WebTool
    {
        public static string XPath = "/WebTools/WebTool[Enabled='true']";
        public string Name { get; set; }

        public string URL { get; set; }

        public string CategoryName { get; set; }

        public bool Enabled { get; set; }
    }
}
