using System;
using System.IO;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Sunny.Lib
{
    /// <summary>
    /// Static helpers over the Windows certificate stores, certificate files and PEM text.
    /// </summary>
    public class CertificateHelper
    {       
        private const string beginCertificatePadding = "-----BEGIN CERTIFICATE-----";
        private const string endCertificatePadding = "-----END CERTIFICATE-----";

        /// <summary>
        ///  The StoreName enumeration provides values for the certificate store locations. See http://msdn.microsoft.com/en-us/library/system.security.cryptography.x509certificates.storename(v=VS.80).aspx for details. 
        ///  You can search for a certificate in a certificate store using the Subject DN name, the fingerprint (SHA1 Hash), the serial number, and many other parameters such as valid to and from, etc. 
        ///  For successfull searches (If found), the length of the returned collection will be one. If not found, the length of the collection will be zero.	Trace view
        /// </summary>
        /// <param name="keyValue">对应查找方式找出证书，如果没有找到属性是该方式下的，会出现问题</param>
        /// <param name="findType">查找方式，默认是通过Subject Name查找</param>
        /// <param name="storeName">证书库名称，默认为个人证书My，可以是Web服务器证书都放在My里了</param>
        /// <param name="storeLocation">存储位置，不过不管是Web服务器还是客户端都存在本机，默认就可以了</param>
        /// <returns></returns>
        public static X509Certificate2Collection GetCertificate2CollectionFromCertStore(string keyValue, X509FindType findType = X509FindType.FindBySubjectName, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.LocalMachine)
        {
            // Stays null when opening the store or the search throws, because the exception is
            // swallowed below. Callers must handle both null and an empty collection.
            X509Certificate2Collection result = null;
            X509Store store = null;
            try
            {
                //open the X509store of the given StoreLocation
                store = new X509Store(storeName, storeLocation);
                // open the store with the maximum access allowed.
                store.Open(OpenFlags.MaxAllowed);

                //the following Find Type can be used to query the certificate.
                //FindBySubjectDistinguishedName, FindByIssuerDistinguishedName, FindBySerialNumber, 
                //FindByCertificatePolicy, FindByExtension, FindByExtendedKeyUsage, FindBySubjectKeyIdentifier, 
                //FindByIssuerName, FindByThumbprint, FindByKeyUsage, FindBySubjectName, FindByTemplateName, FindByApplicationPolicy, FindByTimeExpired, FindByTimeValid, FindByTimeNotYetValid
                result = store.Certificates.Find(findType, keyValue, true);
            }
            catch
            {
            }
            finally
            {
                // The store is closed even when Open or Find threw.
                if (null != store)
                {
                    store.Close();
                }
            }
            return result;
        }

        /// <summary>
        ///  The StoreName enumeration provides values for the certificate store locations. See http://msdn.microsoft.com/en-us/library/system.security.cryptography.x509certificates.storename(v=VS.80).aspx for details. 
        ///  You can search for a certificate in a certificate store using the Subject DN name, the fingerprint (SHA1 Hash), the serial number, and many other parameters such as valid to and from, etc. 
        ///  For successfull searches (If found), the length of the returned collection will be one. If not found, the length of the collection will be zero.	Trace view
        /// </summary>
        /// <param name="keyValue">对应查找方式找出证书，如果没有找到属性是该方式下的，会出现问题</param>
        /// <param name="findType">查找方式，默认是通过Subject Name查找</param>
        /// <param name="storeName">证书库名称，默认为个人证书My，可以是Web服务器证书都放在My里了</param>
        /// <param name="storeLocation">存储位置，不过不管是Web服务器还是客户端都存在本机，默认就可以了</param>
        /// <returns></returns>
        public static X509Certificate2 GetCertificate2FromCertStore(string keyValue, X509FindType findType = X509FindType.FindBySubjectName, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.LocalMachine)
        {
            X509Certificate2 result = null;
            // Takes the first match only. Null comes back when the lookup failed or matched
            // nothing.
            X509Certificate2Collection resultSet = CertificateHelper.GetCertificate2CollectionFromCertStore(keyValue, findType, storeName, storeLocation);
            if (null != resultSet && resultSet.Count > 0)
            {
                result = resultSet[0];
            }
            return result;
        }

        /// <summary>
        /// 从文件中读取证书
        /// </summary>
        /// <param name="certPath"></param>
        ///  <param name="password"></param>
        public static X509Certificate LoadCertificateFromFile(string certPath,string password)
        {
            // Environment variables in the path are expanded before the existence check. A missing
            // file gives null rather than an exception.
            string expandFilePath = EnvironmentHelper.ExpandEnvironmentVariables(certPath);
            if (!File.Exists(expandFilePath))
            {
                return null;
            }
            // A wrong password or an unreadable file still throws from the constructor.
            X509Certificate result = new X509Certificate(expandFilePath, password);
            return result;
        }
        /// <summary>
        /// 从文件中读取证书
        /// </summary>
        /// <param name="certPath"></param>
        ///  <param name="password"></param>
        public static X509Certificate2 LoadCertificate2FromFile(string certPath, string password)
        {
            // Same rules as LoadCertificateFromFile: the path is expanded, a missing file gives
            // null, and a bad password throws.
            string expandFilePath = EnvironmentHelper.ExpandEnvironmentVariables(certPath);
            if (!File.Exists(expandFilePath))
            {
                return null;
            }
            X509Certificate2 result = new X509Certificate2(expandFilePath, password);
            return result;
        }

        /// <summary>
        /// 保存证书到文件
        /// </summary>
        /// <param name="certFullName"></param>
        /// <param name="cert"></param>
        /// <param name="password"></param>
        /// <param name="saveToType"></param>
        public static void SaveCertToFile(string certFullName, X509Certificate cert, string password = "", X509ContentType saveToType = X509ContentType.Cert)
        {
            byte[] certBytes = null;
            // Both null and empty count as no password, so the export has no password argument.
            if (string.IsNullOrEmpty(password))
            {
                certBytes = cert.Export(saveToType);
            }
            else
            {
                certBytes = cert.Export(saveToType, password);
            }

            // Replaces any existing file at certFullName.
            File.WriteAllBytes(certFullName, certBytes);
        }
        
        /// <summary>
        /// 导入证书到证书库
        /// </summary>
        /// <param name="certFile">证书文件路径</param>
        /// <param name="storeName">证书库</param>
        /// <param name="storeLocation">位置</param>
        /// <param name="password">证书密码</param>
        public static void ImportCertificate2(string certFile, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.LocalMachine, string password = null)
        {
            X509Certificate2 x509 = null;
            // Only null selects the password-less constructor. An empty string is passed on as a
            // password.
            if (null == password)
            {
                x509 = new X509Certificate2(certFile);
            }
            else
            {
                x509 = new X509Certificate2(certFile, password);
            }
            X509Store store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            store.Add(x509);
            store.Close();
            int count = 0;
            // After the add, Verify is retried up to six times, 5 seconds apart, so the call can
            // block for about 30 seconds. The method returns whether or not Verify ever succeeds.
            while (!x509.Verify() && count++ < 6)
            {
                Thread.Sleep(5000);
            }
        }
        /// <summary>
        /// 从证书库中移除证书
        /// </summary>
        /// <param name="keyValue">对应查找方式找出证书，如果没有找到属性是该方式下的，会出现问题</param>
        /// <param name="findType">查找方式，默认是通过Subject Name查找</param>
        /// <param name="storeName">证书库名称，默认为个人证书My，可以是Web服务器证书都放在My里了</param>
        /// <param name="storeLocation">存储位置，不过不管是Web服务器还是客户端都存在本机，默认就可以了</param>
        public static void RemoveCertificate2(string keyValue, X509FindType findType = X509FindType.FindBySubjectName, StoreName storeName = StoreName.My, StoreLocation storeLocation = StoreLocation.LocalMachine)
        {
            // The certificates to remove are found through a second lookup that opens and closes
            // its own store instance.
            X509Store store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            X509Certificate2Collection certs = CertificateHelper.GetCertificate2CollectionFromCertStore(keyValue, findType, storeName, storeLocation);
            store.RemoveRange(certs);
            store.Close();
        }
        /// <summary>
        /// 从一个证书库拷贝证书到另一个证书库
        /// </summary>
        /// <param name="from">来源</param>
        /// <param name="to">目标位置</param>
        /// <param name="keyValue">对应查找方式找出证书，如果没有找到属性是该方式下的，会出现问题</param>
        /// <param name="findType">查找方式，默认是通过Subject Name查找</param>
        /// <param name="location">存储位置，不过不管是Web服务器还是客户端都存在本机，默认就可以了</param>
        public static void CopyCertificate2(StoreName from, StoreName to, string keyValue, X509FindType findType = X509FindType.FindBySubjectName, StoreLocation location = StoreLocation.LocalMachine)
        {
            // Only the first matching certificate in the source store is copied. The target store
            // is opened for writing.
            X509Certificate2 copyFrom = CertificateHelper.GetCertificate2FromCertStore(keyValue, findType, from, location);
            X509Store toStore = new X509Store(to, location);
            toStore.Open(OpenFlags.ReadWrite);
            toStore.Add(copyFrom);
            toStore.Close();
        }
        /// <summary>
        /// 通用证书验证
        ///1.验证客户端证书有效性：验证客户端证书是否由受信任的权威机构颁发。
        ///2.验证证书有效日期
        ///3.验证客户端证书是否被吊销
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="flags"></param>
        /// <param name="errorInfo"></param>
        /// <param name="requireTrustRoot"></param>
        /// <returns></returns>
        public static bool VerifyCert2(X509Certificate2 cert, X509VerificationFlags flags, ref string errorInfo, bool requireTrustRoot = true)
        {
            // Starts as true. It only turns false when at least one chain status survives the
            // filter below.
            bool result = true;
            X509Chain objX509Chain = new X509Chain();
            objX509Chain.ChainPolicy.VerificationFlags = flags;
            // Revocation is checked for every certificate in the chain, not just the end
            // certificate.
            objX509Chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
            if (!objX509Chain.Build(cert))
            {
                StringBuilder errorBuilder = new StringBuilder();
                if (objX509Chain.ChainStatus != null)
                {
                    foreach (X509ChainStatus status in objX509Chain.ChainStatus)
                    {
                        // Exclude UntrustedRoot - we're using a locally placed root
                        if (X509ChainStatusFlags.UntrustedRoot == status.Status && false == requireTrustRoot)
                        {
                            continue;
                        }
                        errorBuilder.AppendLine();
                        errorBuilder.Append(status.StatusInformation);
                        if (X509ChainStatusFlags.NotTimeValid == status.Status)
                        {
                            errorBuilder.Append(": Check the system date.");
                        }
                    }
                }
                // errorInfo is only written on failure. On success it keeps whatever the caller
                // passed in.
                if (0 < errorBuilder.Length)
                {
                    result = false;
                    string commonError = "One or more certificate validation checks failed:";
                    errorInfo = commonError + errorBuilder.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// 判断证书是否是 CA（Basic Constraints 扩展）
        /// </summary>
        /// <param name="cert"></param>
        public static bool IsCertificateAuthority(X509Certificate2 cert)
        {
            if (cert == null)
            {
                return false;
            }
            foreach (X509Extension extension in cert.Extensions)
            {
                if (string.Equals(extension.Oid.Value, "2.5.29.19", StringComparison.Ordinal))
                {
                    X509BasicConstraintsExtension constraint = extension as X509BasicConstraintsExtension;
                    if (constraint != null)
                    {
                        return constraint.CertificateAuthority;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// import a base64-encoded cetificate with header and footer
        /// </summary>
        /// <param name="encodedCertificate"></param>
        /// <returns></returns>
        public static X509Certificate2 ImportBase64Certificate(string encodedCertificate)
        {
            // Accepts PEM text with or without the BEGIN/END lines. Only the base64 body reaches
            // the decoder.
            encodedCertificate = TrimPadding(encodedCertificate, beginCertificatePadding, endCertificatePadding);
            byte[] decodedBytes = Convert.FromBase64String(encodedCertificate);
            var cert = new X509Certificate2(decodedBytes);
            return cert;
        }

        private static string TrimPadding(string input, string beginPadding, string endPadding)
        {
            // Outer whitespace is trimmed first so that the header and footer sit exactly at the
            // ends. Each is removed at most once.
            input = input.Trim();

            if (input.StartsWith(beginPadding, StringComparison.Ordinal))
            {
                input = input.Remove(0, beginPadding.Length);
            }
            if (input.EndsWith(endPadding, StringComparison.Ordinal))
            {
                input = input.Remove(input.Length - endPadding.Length, endPadding.Length);
            }
            // Trimmed again to drop the line breaks left next to the removed header and footer.
            return input.Trim();
        }
    }
}
