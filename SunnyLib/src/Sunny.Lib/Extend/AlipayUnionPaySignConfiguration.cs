/*
 * Holds a single string setting filled from a configuration section.
 */
namespace Sunny.Lib
{   
    public class AlipayUnionPaySignConfiguration
    {
        /// <summary>
        /// 私钥
        /// </summary>
        public string PrivateKey { get; set; }
    }
}
