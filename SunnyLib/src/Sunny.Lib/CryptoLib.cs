/*
 * Wraps CMS/PKCS#7 operations from System.Security.Cryptography.Pkcs: encrypting data to recipient
 * certificates, signing with the content attached, verifying, decrypting, and an optional
 * gzip-plus-base64 layer applied before encryption. The stream methods check their arguments, read
 * the whole input into a byte array through ReadBytesFromStream, and pass it to Encrypt, SignedCms
 * or the private byte-array DecryptData. They write the result either as raw DER bytes or as
 * base64 text in the caller's encoding. Base64 envelopes get PKCS7 begin/end marker lines from
 * AddPadding, and TrimPadding strips them when text is read back. The combined methods chain steps
 * through an in-memory stream that must be rewound between stages.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;

namespace Sunny.Lib
{
	public class CryptoLib
	{
		/// <summary>
		/// Commonly used delimiters to wrap base64 blobs so that binary data can be more easily embedded in string based contexts.
		/// </summary>
		private const string beginPkcs7Padding = "-----BEGIN PKCS7-----";
		private const string endPkcs7Padding = "-----END PKCS7-----";
		private const string beginCertificatePadding = "-----BEGIN CERTIFICATE-----";
		private const string endCertificatePadding = "-----END CERTIFICATE-----";

		private bool shouldUseOld = false;

		public bool UseCapiCom
		{
			get
			{
				return this.shouldUseOld;
			}
			set
			{
				this.shouldUseOld = value;
			}
		}

		#region Mixed operations

		/// <summary>
		/// Encrypts first and then signs the encoded envelope, so the signature covers the
		/// ciphertext. With a non-binary encodingType, the signed content is the marker-wrapped
		/// base64 text in outputEncoding, not the raw DER. VerifyAndDecrypt reverses this only when
		/// its isBinary and streamEncoding match the values used here.
		/// </summary>
		public void EncryptAndSign(
			Stream inputStream,
			NewCertificate[] receipients,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			NewCertificate signingCertificate,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			using (MemoryStream tempStream = new MemoryStream())
			{
				this.EncryptDataToMultipleRecipients(
					inputStream,
					receipients,
					algorithm,
					keyLength,
					encodingType,
					outputEncoding,
					tempStream
					);
				// The encrypt step leaves the position at the end. Without rewinding,
				// ReadBytesFromStream would allocate Length - Position = 0 bytes and sign empty
				// content.
				tempStream.Seek(0, SeekOrigin.Begin);
				this.SignAttached(
					tempStream,
					signingCertificate,
					encodingType,
					outputEncoding,
					outputStream
					);
			}
		}

		/// <summary>
		/// Returns false without writing anything when no signer matches signerCertificate. A
		/// failed signature check throws instead. The same isBinary/streamEncoding pair is used to
		/// read both the outer signed message and the inner envelope.
		/// </summary>
		public bool VerifyAndDecrypt(
				Stream inputStream,
				NewCertificate signerCertificate,
				bool isBinary,
				System.Text.Encoding streamEncoding,
				Stream outputStream
				)
		{
			using (MemoryStream tempStream = new MemoryStream())
			{
				bool verified = this.VerifyAttached(
						inputStream,
						signerCertificate,
						isBinary,
						streamEncoding,
						tempStream
						);
				if (!verified)
				{
					return false;
				}
				// Rewinds so DecryptData reads the content that VerifyAttached just wrote, not
				// from the end of the stream.
				tempStream.Seek(0, SeekOrigin.Begin);
				this.DecryptData(tempStream, isBinary, streamEncoding, outputStream);
			}
			return true;
		}

		#endregion

		#region Sign and Verify Content

		/// <summary>
		/// Embeds the input bytes in a SignedCms, because the constructor without a detached flag
		/// keeps the content inside the message. A non-binary encodingType writes bare base64 with
		/// no PKCS7 marker lines.
		/// </summary>
		public void SignAttached(
			Stream inputStream,
			NewCertificate signingCertificate,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			if (inputStream == null)
				throw new ArgumentNullException("inputStream");
			if (signingCertificate == null)
				throw new ArgumentNullException("signingCertificate");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (outputEncoding == null && encodingType != Pkcs7EncodingType.Binary)
				throw new ArgumentNullException("outputEncoding");
			CheckEncodingType("outputEncoding", outputEncoding);

			// The input is always read as raw bytes from the current position; the encoding
			// argument only matters for text input.
			byte[] contentInfo = ReadBytesFromStream(inputStream, true, Encoding.Unicode);

			ContentInfo content = new ContentInfo(contentInfo);
			CmsSigner signer = new CmsSigner(signingCertificate.NativeCertificate);
			SignedCms request = new SignedCms(content);
			// Passing true for silent stops the signer from showing a certificate-selection
			// prompt; the certificate must already have a usable private key.
			request.ComputeSignature(signer, true);

			byte[] signedMessageBytes = request.Encode();

			if (encodingType == Pkcs7EncodingType.Binary)
			{
				outputStream.Write(signedMessageBytes, 0, signedMessageBytes.Length);
			}
			else
			{
				string signedMessageString = Convert.ToBase64String(signedMessageBytes, 0, signedMessageBytes.Length);
				WriteStringToStream(signedMessageString, outputStream, outputEncoding);
			}
		}

		/// <summary>
		/// Decodes a signed message, checks it, and copies the embedded content to outputStream
		/// only when a signer's certificate thumbprint equals signerCertificate's. Text input may
		/// carry PKCS7 markers or be bare base64, because TrimPadding removes markers only when
		/// they are present.
		/// </summary>
		public bool VerifyAttached(
			Stream inputStream,
			NewCertificate signerCertificate,
			bool isBinary,
			System.Text.Encoding streamEncoding,
			Stream outputStream
			)
		{
			if (inputStream == null)
				throw new ArgumentNullException("inputStream");
			if (signerCertificate == null)
				throw new ArgumentNullException("signerCertificate");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (streamEncoding == null && !isBinary)
				throw new ArgumentException("streamEncoding");
			CheckEncodingType("streamEncoding", streamEncoding);

			byte[] messageBytes = ReadBytesFromStream(inputStream, isBinary, streamEncoding);

			SignedCms message = new SignedCms();
			message.Decode(messageBytes);

			try
			{
				// Passing false checks the certificate chains as well as the signatures; any
				// CryptographicException becomes a SecurityException that keeps the original as
				// its inner exception.
				message.CheckSignature(false);
			}
			catch (CryptographicException ce)
			{
				throw new SecurityException("verify signed data caught exception", ce);
			}

			if (message.SignerInfos.Count == 0)
			{
				throw new SecurityException("Message does not appear to be signed.");
			}

			X509Certificate2 theSigncert = signerCertificate.NativeCertificate;

			// Thumbprints are compared ordinally, so the first signer whose hex thumbprint string
			// matches exactly decides success, and only then is content written.
			foreach (SignerInfo signer in message.SignerInfos)
			{
				if (string.Equals(signer.Certificate.Thumbprint, theSigncert.Thumbprint, StringComparison.Ordinal))
				{
					byte[] outputContent = message.ContentInfo.Content;
					outputStream.Write(outputContent, 0, outputContent.Length);
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Encrypt and Decrypt Content

		public void EncryptDataToSingleRecipient(
			Stream inputStream,
			NewCertificate recipient,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			if (recipient == null)
				throw new ArgumentNullException("recipient");

			// Delegate
			this.EncryptDataToMultipleRecipients(
				inputStream,
				new NewCertificate[] { recipient },
				algorithm,
				keyLength,
				encodingType,
				outputEncoding,
				outputStream
				);
		}

		/// <summary>
		/// Pairs with DecryptAndDecompressData, which undoes the gzip, base64 and UTF-16 layers in
		/// reverse order.
		/// </summary>
		public void CompressAndEncryptDataToSingleRecipient(
			Stream inputStream,
			NewCertificate recipient,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType outputEncodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			if (recipient == null)
				throw new ArgumentNullException("recipient");

			this.CompressAndEncryptDataToMultipleRecipients(
				inputStream,
				new NewCertificate[] { recipient },
				algorithm,
				keyLength,
				outputEncodingType,
				outputEncoding,
				outputStream
				);
		}

		/// <summary>
		/// Before encryption the data is gzip-compressed, base64-encoded and converted to UTF-16
		/// bytes. For example, 3 gzip bytes become 4 base64 characters and then 8 bytes for the
		/// cipher.
		/// </summary>
		internal void CompressAndEncryptDataToMultipleRecipients(
			Stream inputStream,
			NewCertificate[] recipients,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType outputEncodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			if (inputStream == null)
				throw new ArgumentNullException("inputStream");
			if (recipients == null)
				throw new ArgumentNullException("recipients");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (outputEncoding == null && outputEncodingType != Pkcs7EncodingType.Binary)
				throw new ArgumentNullException("outputEncoding");
			CheckEncodingType("outputEncoding", outputEncoding);

			//Read the content off the stream.
			byte[] contentBuffer = ReadBytesFromStream(inputStream, true, Encoding.Unicode);
			// A single MemoryStream first collects the gzip output and is then reused for the
			// encoded text.
			using (MemoryStream gzipOutputStream = new MemoryStream())
			{
				//GZip the Stream Data
				using (GZipStream gzipInputStream = new GZipStream(gzipOutputStream, CompressionMode.Compress, true))
				{
					// The GZipStream is created with leaveOpen true and disposed before ToArray,
					// so its final block is flushed and the memory stream stays usable.
					gzipInputStream.Write(contentBuffer, 0, contentBuffer.Length);
				}
				string gzipOutputString = Convert.ToBase64String(gzipOutputStream.ToArray());
				contentBuffer = System.Text.Encoding.Unicode.GetBytes(gzipOutputString);
				// Truncating and resetting the position replaces the compressed bytes with their
				// UTF-16 base64 form instead of appending to them.
				gzipOutputStream.SetLength(0);
				gzipOutputStream.Position = 0;
				gzipOutputStream.Write(contentBuffer, 0, contentBuffer.Length);

				//Encrypt the Content
				gzipOutputStream.Position = 0;
				// Rewound to position 0 and passed with isBinary true, so the UTF-16 bytes are
				// encrypted exactly as written.
				this.EncryptDataToMultipleRecipients(
					gzipOutputStream,
					true,
					System.Text.Encoding.Unicode,
					recipients,
					algorithm,
					keyLength,
					outputEncodingType,
					outputEncoding,
					outputStream
					);
			}
		}

		/// <summary>
		/// Differs from the next overload by honouring isBinary: with false, the input is read as
		/// text in inputEncoding, stripped of PKCS7 markers and base64-decoded before encryption.
		/// </summary>
		internal void EncryptDataToMultipleRecipients(
			Stream inputStream,
			bool isBinary,
			System.Text.Encoding inputEncoding,
			NewCertificate[] recipients,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			if (inputStream == null)
				throw new ArgumentNullException("inputStream");
			if (recipients == null)
				throw new ArgumentNullException("recipients");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (outputEncoding == null && encodingType != Pkcs7EncodingType.Binary)
				throw new ArgumentNullException("outputEncoding");
			CheckEncodingType("outputEncoding", outputEncoding);

			byte[] contentInfo = ReadBytesFromStream(inputStream, isBinary, inputEncoding);

			byte[] outputBytes = Encrypt(
				recipients,
				algorithm,
				keyLength,
				contentInfo
				);

			// Only Base64 produces text with marker lines; Binary and any other enum value write
			// the raw DER envelope.
			if (encodingType == Pkcs7EncodingType.Base64)
			{
				string outputContentString = Convert.ToBase64String(outputBytes, 0, outputBytes.Length);
				outputContentString = AddPadding(outputContentString);
				WriteStringToStream(outputContentString, outputStream, outputEncoding);
			}
			else
			{
				outputStream.Write(outputBytes, 0, outputBytes.Length);
			}
		}

		/// <summary>
		/// Always treats the input as raw bytes from the current position, then encodes the output
		/// in the same way as the overload above.
		/// </summary>
		internal void EncryptDataToMultipleRecipients(
			Stream inputStream,
			NewCertificate[] recipients,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			Stream outputStream
			)
		{
			if (inputStream == null)
				throw new ArgumentNullException("inputStream");
			if (recipients == null)
				throw new ArgumentNullException("recipients");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (outputEncoding == null && encodingType != Pkcs7EncodingType.Binary)
				throw new ArgumentNullException("outputEncoding");
			CheckEncodingType("outputEncoding", outputEncoding);

			byte[] contentInfo = ReadBytesFromStream(inputStream, true, Encoding.Unicode);

			byte[] outputBytes = Encrypt(
				recipients,
				algorithm,
				keyLength,
				contentInfo
				);

			if (encodingType == Pkcs7EncodingType.Base64)
			{
				string outputContentString = Convert.ToBase64String(outputBytes, 0, outputBytes.Length);
				outputContentString = AddPadding(outputContentString);
				WriteStringToStream(outputContentString, outputStream, outputEncoding);
			}
			else
			{
				outputStream.Write(outputBytes, 0, outputBytes.Length);
			}
		}

		/// <summary>
		/// Encrypts the UTF-16 bytes of inputString with RC2 at its maximum key length (128 bits,
		/// per ConvertKeyLength). The result is returned as bare base64 without marker lines, which
		/// is the form DecryptData(string) accepts.
		/// </summary>
		public string EncryptDataToSingleRecipient(
			NewCertificate recipient,
			string inputString
			)
		{
			string outputString;
			this.EncryptDataToSingleRecipient(
				inputString,
				recipient,
				EncryptionAlgorithm.RC2,
				EncryptionKeyLength.KeyLengthMaximum,
				Pkcs7EncodingType.Base64,
				System.Text.Encoding.Unicode,
				out outputString
				);

			// AddPadding added the markers and line breaks; stripping them gives the caller a
			// single base64 string.
			return TrimPadding(outputString, CryptoLib.beginPkcs7Padding, CryptoLib.endPkcs7Padding);
		}

		internal void EncryptDataToSingleRecipient(
			string inputContent,
			NewCertificate recipient,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			out string outputContent
			)
		{
			if (recipient == null)
				throw new ArgumentNullException("recipient");

			// Delegate
			this.EncryptDataToMultipleRecipients(
				inputContent,
				new NewCertificate[] { recipient },
				algorithm,
				keyLength,
				encodingType,
				outputEncoding,
				out outputContent
				);
		}

		/// <summary>
		/// Unlike the stream overloads, it rejects an empty recipient array before encrypting.
		/// Binary output is rejected only after Encrypt has run, so outputString is assigned only
		/// on the Base64 path.
		/// </summary>
		internal void EncryptDataToMultipleRecipients(
			string inputString,
			NewCertificate[] recipients,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			Pkcs7EncodingType encodingType,
			System.Text.Encoding outputEncoding,
			out string outputString
			)
		{
			if (inputString == null)
				throw new ArgumentNullException("inputString");
			if (recipients == null)
				throw new ArgumentNullException("recipients");
			if (outputEncoding == null && encodingType != Pkcs7EncodingType.Binary)
				throw new ArgumentNullException("outputEncoding");
			CheckEncodingType("outputEncoding", outputEncoding);

			if (recipients.Length == 0)
				throw new SecurityException("At least one recipient must be provided to the encryption routine.");

			// The string is always encoded as UTF-16 here; outputEncoding is only validated and
			// never used for the result.
			byte[] contentInfo = System.Text.Encoding.Unicode.GetBytes(inputString);

			byte[] outputBytes = Encrypt(
				recipients,
				algorithm,
				keyLength,
				contentInfo
				);

			if (encodingType == Pkcs7EncodingType.Binary)
			{
				throw new SecurityException("Binary format is not supported on String outputs");
			}
			else
			{
				outputString = Convert.ToBase64String(outputBytes, 0, outputBytes.Length);
				outputString = AddPadding(outputString);
			}
		}

		#endregion

		#region Low Level Internal Helpers

		private static bool isFirstTimeUsed = true;

		/// <summary>
		/// Builds an EnvelopedCms over the plain content and adds one CmsRecipient per certificate,
		/// so any recipient holding the matching private key can decrypt. It returns the DER
		/// encoding.
		/// </summary>
		private static byte[] Encrypt(
			NewCertificate[] recipients,
			EncryptionAlgorithm algorithm,
			EncryptionKeyLength keyLength,
			byte[] inputContent
			)
		{
			ContentInfo content = new ContentInfo(inputContent);
			// Algorithm and key length are translated together. For example, TripleDes with
			// KeyLengthMaximum becomes the 3DES identifier with 192 bits.
			AlgorithmIdentifier asymmetricAlgorithm = new AlgorithmIdentifier(NewConvertCAPICOMEnums.ConvertAlgorithm(algorithm), NewConvertCAPICOMEnums.ConvertKeyLength(keyLength, algorithm));
			EnvelopedCms request = new EnvelopedCms(content, asymmetricAlgorithm);
			CmsRecipientCollection recipientCollection = new CmsRecipientCollection();
			foreach (NewCertificate cert in recipients)
			{
				recipientCollection.Add(new CmsRecipient(cert.NativeCertificate));
			}

			request.Encrypt(recipientCollection);

			byte[] encryptedMessageBytes = request.Encode();

			return encryptedMessageBytes;
		}

		/// <summary>
		/// Reads an envelope as raw DER or as base64 text with or without PKCS7 markers, then
		/// writes the decrypted content bytes to outputStream.
		/// </summary>
		public void DecryptData(
			Stream inputStream,
			bool isBinary,
			System.Text.Encoding streamEncoding,
			Stream outputStream
			)
		{
			if (inputStream == null)
				throw new ArgumentNullException("inputStream");
			if (outputStream == null)
				throw new ArgumentNullException("outputStream");
			if (streamEncoding == null && !isBinary)
				throw new ArgumentException("streamEncoding");
			CheckEncodingType("streamEncoding", streamEncoding);
			byte[] inputContent = ReadBytesFromStream(inputStream, isBinary, streamEncoding);

			byte[] outputContent;

			this.DecryptData(inputContent, out outputContent);

			outputStream.Write(outputContent, 0, outputContent.Length);
		}

		/// <summary>
		/// Reverses CompressAndEncryptDataToMultipleRecipients: it decrypts into a temporary
		/// stream, reads the result as UTF-16 base64 text, decodes it back to gzip bytes, and
		/// inflates them to outputStream in 4096-byte chunks.
		/// </summary>
		public void DecryptAndDecompressData(Stream inputStream, bool isBinary, System.Text.Encoding inputStreamEncoding, Stream outputStream)
		{
			using (MemoryStream tempStream = new MemoryStream())
			{
				//Decrypt the Content into a temporary stream.
				this.DecryptData(
					inputStream,
					isBinary,
					inputStreamEncoding,
					tempStream
					);

				//Decompress the Content from the temporary stream
				string outputContentString = System.Text.Encoding.Unicode.GetString(tempStream.ToArray());
				// Truncating a MemoryStream also pulls its position back to 0, so the decoded gzip
				// bytes overwrite the text instead of following it.
				tempStream.SetLength(0);
				byte[] outputContentBytes = Convert.FromBase64String(outputContentString);
				tempStream.Write(outputContentBytes, 0, outputContentBytes.Length);
				// Rewinds so the GZipStream reads the compressed bytes from the start.
				tempStream.Position = 0;

				using (GZipStream gzipInputStream = new GZipStream(tempStream, CompressionMode.Decompress))
				{
					const int size = 4096;
					byte[] buffer = new byte[size];
					int count = 0;
					while ((count = gzipInputStream.Read(buffer, 0, size)) != 0)
					{
						outputStream.Write(buffer, 0, count);
					}
				}
			}
		}

		#region Native Conversion Helpers

		/// <summary>
		/// Adds the certificate to the local machine's personal store, which needs write access to
		/// that store.
		/// </summary>
		internal static void InstallCert(NewCertificate certificate)
		{
			X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
			store.Open(OpenFlags.ReadWrite);
			store.Add(certificate.NativeCertificate);
			store.Close();
		}

		#endregion

		#endregion

		#region Low Level Internal Helpers

		/// <summary>
		/// Expects bare base64 without marker lines, because FromBase64String fails on them. The
		/// decrypted bytes are decoded as UTF-16, matching EncryptDataToSingleRecipient(recipient,
		/// string).
		/// </summary>
		public string DecryptData(
			string inputString
			)
		{
			byte[] outputContent;
			this.DecryptData(Convert.FromBase64String(inputString), out outputContent);
			return System.Text.Encoding.Unicode.GetString(outputContent);
		}

		private void DecryptData(
			  byte[] inputContent,
			  out byte[] outputContent
			  )
		{
			if (inputContent == null)
				throw new ArgumentNullException("inputContent");

			EnvelopedCms request = new EnvelopedCms();
			request.Decode(inputContent);
			// Decrypt with no arguments finds the recipient certificate with its private key in
			// the certificate stores; it throws if none matches.
			request.Decrypt();

			outputContent = request.ContentInfo.Content;
		}

		/// <summary>
		/// Trims whitespace, drops each marker only when present, then trims again. For example,
		/// "-----BEGIN PKCS7-----\r\nABCD\r\n-----END PKCS7-----\r\n" becomes "ABCD".
		/// </summary>
		private static string TrimPadding(string input, string beginPadding, string endPadding)
		{
			input = input.Trim();
			if (input.StartsWith(beginPadding, StringComparison.Ordinal))
			{
				input = input.Remove(0, beginPadding.Length);
			}
			if (input.EndsWith(endPadding, StringComparison.Ordinal))
			{
				input = input.Remove(input.Length - endPadding.Length, endPadding.Length);
			}
			return input.Trim();
		}

		/// <summary>
		/// Each part goes on its own line, so the result ends with a line break after the end
		/// marker.
		/// </summary>
		private static string AddPadding(string inputString)
		{
			System.Text.StringBuilder sb = new StringBuilder();
			sb.AppendLine(CryptoLib.beginPkcs7Padding);
			sb.AppendLine(inputString);
			sb.AppendLine(CryptoLib.endPkcs7Padding);
			return sb.ToString();
		}

		/// <summary>
		/// Falls back to UTF-16 when no encoding is given.
		/// </summary>
		private static void WriteStringToStream(string outputString, Stream outputStream, System.Text.Encoding outputEncoding)
		{
			if (outputEncoding == null)
			{
				outputEncoding = System.Text.Encoding.Unicode;
			}
			byte[] outputBytes = outputEncoding.GetBytes(outputString);
			outputStream.Write(outputBytes, 0, outputBytes.Length);
		}

		/// <summary>
		/// Text mode reads to the end, strips markers and base64-decodes. Binary mode copies the
		/// bytes from the current position to the end. Both need a stream that reports Length.
		/// </summary>
		private static byte[] ReadBytesFromStream(
			Stream inputStream,
			bool isBinary,
			System.Text.Encoding streamEncoding
			)
		{
			// The byte array is indexed by int, so a stream longer than Int32.MaxValue cannot be
			// held.
			if (inputStream.Length > System.Int32.MaxValue)
			{
				throw new ArgumentException("The input Stream is too large");
			}
			if (!isBinary)
			{
				// The reader is left undisposed; disposing a StreamReader closes the stream it
				// wraps.
				StreamReader sr = new StreamReader(inputStream, streamEncoding);
				string strInput = sr.ReadToEnd();
				strInput = TrimPadding(strInput, CryptoLib.beginPkcs7Padding, CryptoLib.endPkcs7Padding);
				return Convert.FromBase64String(strInput);
			}
			//In case of Binary 0's are valid so we allocate and read the content directly.
			else
			{
				// The buffer size uses the remaining length, so a stream that was already rewound
				// or partly read yields only what follows its position.
				byte[] returnBuffer = new byte[inputStream.Length - inputStream.Position];
				int readLength = 0, count;
				while (readLength < returnBuffer.Length && (count = inputStream.Read(returnBuffer, readLength, returnBuffer.Length - readLength)) > 0)
				{
					readLength += count;
				}
				return returnBuffer;
			}
		}

			private static void CheckEncodingType(string paramName, System.Text.Encoding encodingType)
		{
			if (encodingType == null)
				return;
			if (encodingType == System.Text.Encoding.Unicode
				&&
				encodingType == System.Text.Encoding.ASCII
				)
				throw new ArgumentException("Invalid encoding type specified. ParamName : {0}", paramName);
		}

		#endregion
	}
}
