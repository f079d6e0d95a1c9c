/*
 * Persists HTTP request/response records as XML, one file per request configuration under
 * HistoryPath, named "{category}_{name}.xml" with the category first. SaveToFile creates that file
 * from a template on first use and appends the record beneath /Histories through XMLHelper.Add.
 * GetFromFile and GetByDateTime read records back through XMLSerializerHelper, and
 * ReNameHistoryFile moves a file when its configuration is renamed. The static HistoryPath and
 * HistoryTemplateFileName are shared by every call and must be assigned before any of them.
 * LightHttpRequestHistory flattens a record into the few fields a history list shows.
 */
using Sunny.Lib.Xml;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace Sunny.Lib.Xml
{
    /// <summary>
    /// XmlRoot makes each record serialize as a &lt;History&gt; element, which is the name XPath1
    /// and XPathFormat select, so renaming it stops existing files from being read.
    /// </summary>
    [XmlRoot("History")]
    public class HttpRequestHistory
    {
        /// <summary>
        /// Template copied into place for a configuration's first record; it must contain a
        /// /Histories element, or XMLHelper.Add finds no parent and the record is not written.
        /// </summary>
        public static string HistoryTemplateFileName = "";
        public static string HistoryPath = "";
        private static string XPath = "/Histories";
        private static string XPath1 = "/Histories/History";
        /// <summary>
        /// The placeholders take a child element name and its exact text, e.g. ("HistoryDateTime",
        /// "x") gives /Histories/History[HistoryDateTime='x'].
        /// </summary>
        private static string XPathFormat = "/Histories/History[{0}='{1}']";

        /// <summary>
        /// Kept as a string and matched by exact text in GetByDateTime, so the format used when
        /// saving must be the one used when looking up.
        /// </summary>
        public String HistoryDateTime{get;set;}
        public HttpRequestInfo Request{get;set;}
        public HttpResponseInfo Response{get;set;}
        
        public string Remarks { get; set; }

        public void SaveToFile()
        {
            // Request.Name fills the configureName role of the static methods, e.g. category "Api"
            // and name "Login" give "Api_Login.xml"; Request must be non-null.
            string name = string.Format("{0}_{1}.xml", Request.CategoryName,Request.Name);
            
            string toFile = Path.Combine(HistoryPath, name);

            // Only the first save copies the template; later saves append to the existing file, so
            // records accumulate in save order.
            if (!File.Exists(toFile))
            {
                string originFile = Path.Combine(HistoryPath,HistoryTemplateFileName);
                FileHelper.CopyFile(originFile, toFile, true);
            }

            // The ResultMessage from Add is not inspected, so a template without /Histories leaves
            // the file unchanged and no exception is raised here.
            XMLHelper.Add(this, toFile, XPath);
        }

        // configureName together with CategoryName as one config in localdb
        public static List<HttpRequestHistory> GetFromFile(string configureName,string categoryName)
        {
            string name = string.Format("{0}_{1}.xml", categoryName, configureName);

            string fileName = Path.Combine(HistoryPath, name);

            if (!File.Exists(fileName))
            {
                // A missing file yields null, while an existing file with no records yields an
                // empty list.
                return null;
            }

            List<HttpRequestHistory> list = XMLSerializerHelper.DeserializeListByXPath<HttpRequestHistory>(XPath1, fileName);

            return list;
        }
        // configureName together with CategoryName as one config in localdb
        public static HttpRequestHistory GetByDateTime(string configureName, string categoryName,string datetime)
        {
            // Selects the first record whose HistoryDateTime text equals datetime exactly; the
            // result is null when none matches or the file is missing.
            string xpath = string.Format(XPathFormat,"HistoryDateTime",datetime);
            string name = string.Format("{0}_{1}.xml", categoryName, configureName);

            string fileName = Path.Combine(HistoryPath, name);

            if (!File.Exists(fileName))
            {
                return null;
            }

            HttpRequestHistory target = XMLSerializerHelper.DeserializeByXPath<HttpRequestHistory>(xpath, fileName);

            return target;
        }

        // configureName together with CategoryName as one config in localdb
        public static void ReNameHistoryFile(string newConfigureName,string newCategoryName,string oldConfigureName,string oldCategoryName)
        {
            string oldName = string.Format("{0}_{1}.xml", oldCategoryName, oldConfigureName);

            string oldFullName = Path.Combine(HistoryPath, oldName);

            string newName = string.Format("{0}_{1}.xml", newCategoryName, newConfigureName);

            string newFullName = Path.Combine(HistoryPath, newName);

            // A missing old file makes the call a silent no-op, so renaming a configuration that
            // has no history does nothing.
            if (!File.Exists(oldFullName))
            {
                return;
            }

            FileHelper.RenameFile(oldFullName, newFullName);
        }
    }

    // for History List
    public class LightHttpRequestHistory
    {
        /// <summary>
        /// Throws NullReferenceException if history, its Response or its Request is null.
        /// </summary>
        public static LightHttpRequestHistory ConvertFromHttpRequestHistory(HttpRequestHistory history)
        {
            return new LightHttpRequestHistory()
            {
                HistoryDateTime = history.HistoryDateTime,
                Status = history.Response.Status,
                UrlString = history.Request.RequestUrl,
                Remarks = history.Remarks
            };
        }

        public static List<LightHttpRequestHistory> ConvertFromHttpRequestHistoryList(List<HttpRequestHistory> historyList)
        {
            // Null or empty input gives null rather than an empty list; otherwise there is one
            // entry per record, in the same order.
            if (historyList == null || historyList.Count == 0)
            {
                return null;
            }

            List<LightHttpRequestHistory> list = new List<LightHttpRequestHistory>();

            historyList.ForEach(l =>
            {
                list.Add(ConvertFromHttpRequestHistory(l));
            });

            return list;
        }

        public string HistoryDateTime { get; set; }
        public string Status { get; set; }

        public string UrlString { get; set; }

        public string Remarks { get; set; }
    }
}
