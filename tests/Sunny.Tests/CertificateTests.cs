/*
 * xUnit tests for CertificateHelper against the current user's certificate stores and against
 * files, using certificates from TestCerts. The store test imports into Root, checks find, copy
 * and remove, and removes the certificate again in finally. Its expectations branch on the
 * certificate's own Verify result. The other tests cover .cer and .pfx round trips, chain
 * verification, the CA check and PEM import.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Sunny.Lib;
using Xunit;

namespace Sunny.Tests
{
    public class CertificateTests
    {
        private const string UserSubject = "Sunny Test User";

        /// <summary>
        /// Opens the current user's store read-only and reports whether it holds the certificate,
        /// closing the store before returning.
        /// </summary>
        private static bool InStore(StoreName name, X509Certificate2 cert)
        {
            var store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            bool found = store.Certificates.Contains(cert);
            store.Close();
            return found;
        }

        // The finds keep valid certificates only: on Mono X509Certificate2.Verify() is false for a root trusted only in
        // CurrentUser, so there they find nothing, Copy has nothing to add and Remove leaves the certificate (see README).
        [Fact]
        public void ImportThenFindCopyAndRemoveOnlyValidCertificates()
        {
            X509Certificate2 user = TestCerts.Load("user");
            CertificateHelper.ImportCertificate2(TestCerts.Path("user"), StoreName.Root, StoreLocation.CurrentUser, "sunny");
            try
            {
                Assert.True(InStore(StoreName.Root, user));
                // valid drives every expectation below: the subject-name find must return 1
                // certificate when Verify passes and 0 when it fails.
                bool valid = user.Verify();
                X509Certificate2Collection found = CertificateHelper.GetCertificate2CollectionFromCertStore(UserSubject, X509FindType.FindBySubjectName, StoreName.Root, StoreLocation.CurrentUser);
                Assert.Equal(valid ? 1 : 0, found.Count);
                // A time-valid find given the subject string as its value is expected to return
                // null.
                Assert.Null(CertificateHelper.GetCertificate2FromCertStore(UserSubject, X509FindType.FindByTimeValid, StoreName.Root, StoreLocation.CurrentUser));

                if (valid)
                {
                    // This branch runs only when the find can see the certificate, and the removal
                    // from My keeps it out for the final check.
                    CertificateHelper.CopyCertificate2(StoreName.Root, StoreName.My, UserSubject, X509FindType.FindBySubjectName, StoreLocation.CurrentUser);
                    Assert.True(InStore(StoreName.My, user));
                    CertificateHelper.RemoveCertificate2(UserSubject, X509FindType.FindBySubjectName, StoreName.My, StoreLocation.CurrentUser);
                }
                else
                {
                    Assert.Null(CertificateHelper.GetCertificate2FromCertStore(UserSubject, X509FindType.FindBySubjectName, StoreName.Root, StoreLocation.CurrentUser));
                    // With nothing found, copying is expected to throw ArgumentNullException
                    // rather than do nothing.
                    Assert.Throws<ArgumentNullException>(() => CertificateHelper.CopyCertificate2(StoreName.Root, StoreName.My, UserSubject, X509FindType.FindBySubjectName, StoreLocation.CurrentUser));
                }

                CertificateHelper.RemoveCertificate2(UserSubject, X509FindType.FindBySubjectName, StoreName.Root, StoreLocation.CurrentUser);
                // Removal from Root works only through a successful find, so the certificate
                // remains exactly when valid is false.
                Assert.Equal(!valid, InStore(StoreName.Root, user));
                Assert.False(InStore(StoreName.My, user));
            }
            finally
            {
                // Cleanup removes the certificate directly through X509Store, so Root ends without
                // it even if an assertion or helper threw.
                var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                root.Open(OpenFlags.ReadWrite);
                root.Remove(user);
                root.Close();
            }
        }

        [Fact]
        public void CertificatesSaveToFilesAndLoadBack()
        {
            X509Certificate2 user = TestCerts.Load("user");
            string cer = Path.GetTempFileName();
            CertificateHelper.SaveCertToFile(cer, user);
            Assert.Equal(user.Thumbprint, new X509Certificate2(cer).Thumbprint);
            Assert.Equal(user.GetCertHashString(), CertificateHelper.LoadCertificateFromFile(TestCerts.Path("user"), "sunny").GetCertHashString());

            string pfx = Path.GetTempFileName();
            CertificateHelper.SaveCertToFile(pfx, user, "again", X509ContentType.Pkcs12);
            // A Pkcs12 save with a password keeps the private key, which reloading with that
            // password confirms.
            Assert.True(CertificateHelper.LoadCertificate2FromFile(pfx, "again").HasPrivateKey);

            // A missing file makes both loaders return null rather than throw.
            Assert.Null(CertificateHelper.LoadCertificate2FromFile("%HOME%/no-such.pfx", "x"));
            Assert.Null(CertificateHelper.LoadCertificateFromFile("%HOME%/no-such.pfx", "x"));
        }

        [Fact]
        public void VerifyFailsForAnUntrustedRootUnlessItIsTrusted()
        {
            X509Certificate2 user = TestCerts.Load("user");
            string errors = null;
            // With the test root untrusted, the chain check fails and reports its error text
            // through the ref string.
            Assert.False(CertificateHelper.VerifyCert2(user, X509VerificationFlags.NoFlag, ref errors));
            Assert.StartsWith("One or more certificate validation checks failed:", errors);

            string withoutRoot = null;
            // Passing false as the last argument lets the same certificate pass and leaves the
            // error text null.
            Assert.True(CertificateHelper.VerifyCert2(user, X509VerificationFlags.NoFlag, ref withoutRoot, false));
            Assert.Null(withoutRoot);

            // Inside this using scope, verification with default arguments is expected to pass.
            using (new TrustedTestUser())
            {
                string none = null;
                Assert.True(CertificateHelper.VerifyCert2(user, X509VerificationFlags.NoFlag, ref none));
            }
        }

        [Fact]
        public void AuthorityAndBase64Import()
        {
            Assert.True(CertificateHelper.IsCertificateAuthority(TestCerts.Load("ca")));
            Assert.False(CertificateHelper.IsCertificateAuthority(TestCerts.Load("user")));
            // A null certificate gives false rather than an exception.
            Assert.False(CertificateHelper.IsCertificateAuthority(null));

            X509Certificate2 user = TestCerts.Load("user");
            // Builds PEM text by placing the DER bytes, base64-encoded with line breaks, between
            // BEGIN and END marker lines.
            string pem = "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(user.RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n";
            Assert.Equal(user.Thumbprint, CertificateHelper.ImportBase64Certificate(pem).Thumbprint);
        }
    }
}
