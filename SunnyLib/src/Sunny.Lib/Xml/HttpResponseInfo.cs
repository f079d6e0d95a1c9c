/*
 * Response half of a stored history record, written by XmlSerializer as child elements of the
 * record's Response element.
 */
using System;
using System.Xml.Serialization;

namespace Sunny.Lib.Xml
{
    public class HttpResponseInfo
    {
        public String HttpVersion { get; set; }
        public String Status { get; set; }
        public string ResponseHeaders { get; set; }

        public string ResponseString { get; set; }

        public double TotalExecutionTime { get; set; }
    }
}
