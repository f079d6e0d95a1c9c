namespace Sunny.Lib
{
    /// <summary>
    /// Settings type bound by TestCertConfigurationSectionHandler. It holds a sender and a receiver
    /// certificate, each with a path and a password, then algorithm and encoding pairs for signing,
    /// asymmetric and symmetric use. Key and Iv stay strings here.
    /// </summary>
    public class TestCertConfiguration
    {
        /// <summary>
        /// 发送方签名证书路径
        /// </summary>
        public string SendSideCertPath { get; set; }
        /// <summary>
        /// 发送方签名证书口令
        /// </summary>
        public string SendSideCertPassword { get; set; }
        /// <summary>
        /// 接收方签名证书路径
        /// </summary>
        public string RecieveSideCertPath { get; set; }
        /// <summary>
        /// 接收方签名证书口令
        /// </summary>
        public string RecieveCertPassword { get; set; }
        /// <summary>
        /// 签名算法
        /// </summary>
        public AlgorithmType SignAlgorithm { get; set; }
        /// <summary>
        /// 签名编码
        /// </summary>
        public string SignEncoding { get; set; }
        /// <summary>
        /// 非对称加密算法
        /// </summary>
        public AlgorithmType AsymmetryAlgorithm { get; set; }
        /// <summary>
        /// 非对称加密编码
        /// </summary>
        public string AsymmetryEncoding { get; set; }
        /// <summary>
        /// 对称加密算法
        /// </summary>
        public AlgorithmType SymmetryAlgorithm { get; set; }
        /// <summary>
        /// 对称加密编码
        /// </summary>
        public string SymmetryEncoding { get; set; }
        /// <summary>
        /// 共享密钥
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 向量值
        /// </summary>
        public string Iv { get; set; }
    }
}
