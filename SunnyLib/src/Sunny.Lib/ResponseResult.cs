/*
 * Pairs a status code kept as text with a response string; each property only stores and returns
 * its last value, without parsing or checks.
 */
using System.Runtime.Serialization.Json;

namespace Sunny.Lib
{
    /// <summary>
    /// 返回结果
    /// </summary>
    public class ResponseResult
    {
        /// <summary>
        /// Stays null until set, because no constructor or initializer assigns it.
        /// </summary>
        private string statusCode;

        /// <summary>
        /// 返回的status状态编码
        /// </summary>
        public string StatusCode
        {
            get { return statusCode; }
            set { this.statusCode = value; }
        }

        private string responseString;

        /// <summary>
        /// 返回的字符串
        /// </summary>
        public string ResponseString
        {
            get { return responseString; }
            set { this.responseString = value; }
        }
    }
}
