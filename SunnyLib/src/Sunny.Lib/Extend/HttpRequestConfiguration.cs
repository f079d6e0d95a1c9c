namespace Sunny.Lib
{
    /// <summary>
    /// Settings type bound by HttpRequestConfigurationSectionHandler. Every member is a plain
    /// string, so Headers and RequestParameters keep whatever text the configuration holds, and
    /// nothing in this class parses them.
    /// </summary>
    public class HttpRequestConfiguration1
    {
        /// <summary>
        /// 请求URL
        /// </summary>
        public string RequestUrl { get; set; }
        /// <summary>
        /// 请求参数
        /// </summary>
        public string RequestParameters { get; set; }
        /// <summary>
        /// 请求内容类型(Accept AcceptCharset 等于 Content-Type)
        /// </summary>
        public string RequestContentType { get; set; }
        /// <summary>
        /// 证书信息,如果该配置项和下面的证书密码同时存在,那么证书密码将作为查找证书的键(Key)值,否则你必须把完整的证书路径配置在这里
        /// </summary>
        public string CertificateInfo { get; set; }
        /// <summary>
        /// 证书密码,如果该项不为空则以该属性的值作为Key查找证书
        /// </summary>
        public string CertificatePassword { get; set; }
        /// <summary>
        /// 凭证-用户名(可选配置,默认为当前请求者的凭证)
        /// </summary>
        public string CredentialUserName { get; set; }
        /// <summary>
        /// 凭证-用户名的密码(可选配置,默认为当前请求者的凭证)
        /// </summary>
        public string CredentialPassword { get; set; }
        /// <summary>
        /// 凭证-用户名所属域(可选配置,默认为当前请求者的凭证)
        /// </summary>
        public string CredentialDomain { get; set; }
        /// <summary>
        /// 标头集合
        /// </summary>
        public string Headers { get; set; }
    }
}
