/*
 * Data shapes for launching external tools from settings kept in local XML. StartToolInfo1 holds a
 * tool's name, path, arguments and credentials, with ToolName marked by the PrimaryKey attribute.
 * ToolInfo holds the same settings plus an Id and a display name, together with XPath strings for
 * locating its records under /ToolInfos.
 */
using Sunny.Lib.CustomeAttribute;
using System;

namespace Sunny.Lib.Xml
{
    [Serializable]
    public class StartToolInfo1
    {
        /// <summary>
        /// Parameterless constructor lets serializers create instances before filling the
        /// properties.
        /// </summary>
        public StartToolInfo1() { }
        public StartToolInfo1(string toolName, string toolPath)
        {
            // Invalid arguments are only logged: the object is still built with the given values
            // and the caller gets no exception.
            if (string.IsNullOrEmpty(toolName)) 
            {
                Logger.DefaultFileLogger.LogError(new Exception("ToolName could not be null or empty."));
            }

            if (string.IsNullOrEmpty(toolPath))
            {
                Logger.DefaultFileLogger.LogError(new Exception("ToolPath could not be null or empty."));
            }
            ToolName = toolName;
            ToolPath = toolPath;
        }
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public string Domain { get; set; }

        [PrimaryKey]
        public string ToolName { get; set; }
        public string ToolPath { get; set; }
        public string Args { get; set; }
    }

    /// <summary>
    /// Local xml data store Configure Settings
    /// </summary>
    [Serializable]
    public class ToolInfo
    {
        /// <summary>
        /// {0} takes the Id, e.g. "7" gives /ToolInfos/ToolInfo[Id='7']; XPath1 is the parent node
        /// for added records and XPath2 selects every record.
        /// </summary>
        public static string XPath = "/ToolInfos/ToolInfo[Id='{0}']";
        public static string XPath1 = "/ToolInfos";
        public static string XPath2 = "/ToolInfos/ToolInfo";

        public string Id { get; set; }
        public string ToolName { get; set; }
        public string ToolDisplayName { get; set; }
        public string ToolPath { get; set; }
        public string Args { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public string Domain { get; set; }
    }
}
