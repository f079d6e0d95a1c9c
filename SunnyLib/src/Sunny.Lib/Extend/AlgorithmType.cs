/*
 * Names hash, asymmetric and symmetric algorithms; MD5 is the zero default.
 */
namespace Sunny.Lib
{
    /// <summary>
    /// 签名、非对称、对称加密算法
    /// </summary>
    public enum AlgorithmType
    {
        MD5,
        SHA1,
        SHA256,
        RSA,
        DES,
        TripleDES,
        AES
    }
}
