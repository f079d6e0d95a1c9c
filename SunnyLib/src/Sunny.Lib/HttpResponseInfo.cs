/*
 * Holds the text and integer status code of a response as two plain properties that store and
 * return whatever was last set.
 */
using System.Runtime.Serialization.Json;

namespace Sunny.Lib
{
    /// <summary>
    /// 返回结果
    /// </summary>
    public class HttpResponseInfo
    {
        private string responseString;

        /// <summary>
        /// 返回的字符串
        /// </summary>
        public string ResponseString
        {
            get { return responseString; }
            set { this.responseString = value; }
        }
  
        /// <summary>
        /// Stored as an int, unlike ResponseResult.StatusCode, which keeps its code as a string.
        /// </summary>
        private int _Status;
        /// <summary>
        /// 返回状态码
        /// </summary>
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
    }
}
