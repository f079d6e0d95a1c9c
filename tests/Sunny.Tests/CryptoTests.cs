/*
 * Exercises CryptoLib's CMS signing, verification and enveloping with two certificates loaded from
 * pfx files in the Data folder. The TrustedTestUser fixture adds the user certificate to the
 * current user's Root store once for the class and removes it when the class is done. Each test
 * gets its own CryptoLib and certificate wrappers, and the output is checked by decoding it with
 * SignedCms and EnvelopedCms.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using Sunny.Lib;
using Xunit;

namespace Sunny.Tests
{
    /// <summary>Self-signed test certificates: "Sunny Test CA" (a CA) and "Sunny Test User"; both pfx files use the password "sunny".</summary>
    public static class TestCerts
    {
        public static string Path(string name)
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name + ".pfx");
        }

        public static X509Certificate2 Load(string name)
        {
            return CertificateHelper.LoadCertificate2FromFile(Path(name), "sunny");
        }
    }

    /// <summary>Trusts the test user in CurrentUser Root while the tests run, as CMS verification needs.</summary>
    public class TrustedTestUser : IDisposable
    {
        /// <summary>
        /// Rebuilding from RawData keeps only the public certificate, so no private key goes into
        /// the Root store.
        /// </summary>
        private readonly X509Certificate2 user = new X509Certificate2(TestCerts.Load("user").RawData);

        public TrustedTestUser()
        {
            Change(store => store.Add(user));
        }

        public void Dispose()
        {
            Change(store => store.Remove(user));
        }

        private static void Change(Action<X509Store> change)
        {
            var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            change(store);
            store.Close();
        }
    }

    public class CryptoTests : IClassFixture<TrustedTestUser>
    {
        private readonly CryptoLib lib = new CryptoLib();
        private readonly NewCertificate user = new NewCertificate(TestCerts.Load("user"));
        private readonly NewCertificate ca = new NewCertificate(TestCerts.Load("ca"));

        private static MemoryStream Text(string text)
        {
            // Text is encoded as UTF-16, so content returned by verification must be decoded the
            // same way.
            return new MemoryStream(Encoding.Unicode.GetBytes(text));
        }

        private MemoryStream Signed(string text)
        {
            var signed = new MemoryStream();
            // Signs with the user's key and writes Base64 text in UTF-8; the stream is rewound so
            // callers can read it at once.
            lib.SignAttached(Text(text), user, Pkcs7EncodingType.Base64, Encoding.UTF8, signed);
            signed.Position = 0;
            return signed;
        }

        [Fact]
        public void SignedDataVerifiesWithItsSignerAndGivesTheContentBack()
        {
            var content = new MemoryStream();
            Assert.True(lib.VerifyAttached(Signed("hello"), user, false, Encoding.UTF8, content));
            Assert.Equal("hello", Encoding.Unicode.GetString(content.ToArray()));
        }

        [Fact]
        public void VerifyIsFalseForAnotherSignerAndThrowsForTamperedData()
        {
            // A certificate that did not sign gives false rather than an exception; ToString shows
            // subject then issuer, which are equal for the self-signed CA.
            Assert.False(lib.VerifyAttached(Signed("hello"), ca, false, Encoding.UTF8, new MemoryStream()));
            Assert.Equal("Subject: CN=Sunny Test CA Issuer: CN=Sunny Test CA", ca.ToString());

            var cms = new SignedCms();
            // The Base64 output is decoded back to binary DER so that a single byte can be
            // altered.
            cms.Decode(Convert.FromBase64String(new StreamReader(Signed("hello"), Encoding.UTF8).ReadToEnd()));
            byte[] encoded = cms.Encode();
            // The first byte equal to 'h' in the encoding is changed, and verification with the
            // third argument true is expected to throw SecurityException for the altered data.
            int at = Array.IndexOf(encoded, (byte)'h');
            encoded[at] = (byte)'j';
            Assert.Throws<SecurityException>(() => lib.VerifyAttached(new MemoryStream(encoded), user, true, null, new MemoryStream()));
        }

        private static EnvelopedCms Enveloped(byte[] message)
        {
            var cms = new EnvelopedCms();
            cms.Decode(message);
            return cms;
        }

        [Fact]
        public void EncryptionAddressesTheRecipientWithTheChosenAlgorithm()
        {
            var binary = new MemoryStream();
            lib.EncryptDataToSingleRecipient(Text("secret"), user, EncryptionAlgorithm.TripleDes, EncryptionKeyLength.KeyLengthMaximum, Pkcs7EncodingType.Binary, null, binary);
            EnvelopedCms cms = Enveloped(binary.ToArray());
            // The content encryption OID must belong to the algorithm passed in, and the single
            // recipient is named by the issuer and serial number of the user certificate.
            Assert.Equal("1.2.840.113549.3.7", cms.ContentEncryptionAlgorithm.Oid.Value);
            var recipient = (X509IssuerSerial)cms.RecipientInfos[0].RecipientIdentifier.Value;
            Assert.Equal(user.NativeCertificate.SerialNumber, recipient.SerialNumber);

            // The string overload takes the text and returns Base64 of an envelope with one
            // recipient.
            string base64 = lib.EncryptDataToSingleRecipient(user, "secret");
            Assert.Single(Enveloped(Convert.FromBase64String(base64)).RecipientInfos);

            var padded = new MemoryStream();
            // Base64 output with an encoding is wrapped in BEGIN and END PKCS7 lines ending in a
            // newline; once those lines are removed, Convert accepts the rest because it skips the
            // line breaks.
            lib.CompressAndEncryptDataToSingleRecipient(Text("secret"), user, EncryptionAlgorithm.Des, EncryptionKeyLength.KeyLengthMaximum, Pkcs7EncodingType.Base64, Encoding.ASCII, padded);
            string armoured = Encoding.ASCII.GetString(padded.ToArray());
            Assert.StartsWith("-----BEGIN PKCS7-----", armoured);
            Assert.EndsWith("\n-----END PKCS7-----" + Environment.NewLine, armoured);
            Assert.Equal("1.3.14.3.2.7", Enveloped(Convert.FromBase64String(armoured.Replace("-----BEGIN PKCS7-----", "").Replace("-----END PKCS7-----", ""))).ContentEncryptionAlgorithm.Oid.Value);
        }

        [Fact]
        public void EncryptAndSignVerifiesAndHoldsDataForEveryRecipient()
        {
            var output = new MemoryStream();
            // Envelopes the data for both certificates and signs it as the user in one step;
            // verifying the outer signature yields the enveloped bytes, which list two recipients.
            lib.EncryptAndSign(Text("secret"), new[] { user, ca }, EncryptionAlgorithm.RC2, EncryptionKeyLength.KeyLength128Bits, user, Pkcs7EncodingType.Binary, null, output);

            output.Position = 0;
            var enveloped = new MemoryStream();
            Assert.True(lib.VerifyAttached(output, user, true, null, enveloped));
            Assert.Equal(2, Enveloped(enveloped.ToArray()).RecipientInfos.Count);

            output.Position = 0;
            // With the CA certificate, which did not sign, VerifyAndDecrypt returns false.
            Assert.False(lib.VerifyAndDecrypt(output, ca, true, null, new MemoryStream()));
        }

        [Fact]
        public void UnsupportedKeyLengthsAreRefused()
        {
            // Casting 9 to the algorithm or the key length enum gives a value the library refuses,
            // and each call throws SecurityException.
            Assert.Throws<SecurityException>(() => lib.EncryptDataToSingleRecipient(Text("x"), user, (EncryptionAlgorithm)9, EncryptionKeyLength.KeyLengthMaximum, Pkcs7EncodingType.Binary, null, new MemoryStream()));
            Assert.Throws<SecurityException>(() => lib.EncryptDataToSingleRecipient(Text("x"), user, EncryptionAlgorithm.RC2, (EncryptionKeyLength)9, Pkcs7EncodingType.Binary, null, new MemoryStream()));
        }
    }
}
