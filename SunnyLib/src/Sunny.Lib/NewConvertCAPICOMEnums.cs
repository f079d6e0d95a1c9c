/*
 * Translates the library's algorithm, key-length and key-usage enums into the OID, bit count and
 * X509KeyUsageFlags values used by the framework's cryptography types. Any value without a mapping
 * throws a SecurityException, so Encrypt fails before any data is processed.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;

namespace Sunny.Lib
{
	internal sealed class NewConvertCAPICOMEnums
	{
		/// <summary>
		/// The Oid constructor accepts these friendly names and resolves them to the matching
		/// algorithm identifier.
		/// </summary>
		internal static Oid ConvertAlgorithm(EncryptionAlgorithm algorithm)
		{
			switch (algorithm)
			{
				case EncryptionAlgorithm.RC2:
					return new Oid("RC2");
				case EncryptionAlgorithm.RC4:
					return new Oid("RC4");
				case EncryptionAlgorithm.Des:
					return new Oid("DES");
				case EncryptionAlgorithm.TripleDes:
					return new Oid("3DES");
				default:
					throw new SecurityException("The specified algorithm is not supported.");
			}
		}

		/// <summary>
		/// A fixed length is returned for every algorithm; only KeyLengthMaximum depends on the
		/// algorithm. For example, (KeyLengthMaximum, Des) gives 64, and KeyLengthMaximum with an
		/// algorithm not listed falls through to the exception.
		/// </summary>
		internal static int ConvertKeyLength(EncryptionKeyLength keyLength, EncryptionAlgorithm algorithm)
		{
			if (keyLength == EncryptionKeyLength.KeyLength40Bits)
			{
				return 40;
			}
			else if (keyLength == EncryptionKeyLength.KeyLength56Bits)
			{
				return 56;
			}
			else if (keyLength == EncryptionKeyLength.KeyLength128Bits)
			{
				return 128;
			}
			else if (keyLength == EncryptionKeyLength.KeyLengthMaximum)
			{
				if (algorithm == EncryptionAlgorithm.RC2)
				{
					return 128;
				}
				else if (algorithm == EncryptionAlgorithm.RC4)
				{
					return 128;
				}
				else if (algorithm == EncryptionAlgorithm.Des)
				{
					return 64;
				}
				else if (algorithm == EncryptionAlgorithm.TripleDes)
				{
					return 192;
				}
			}
			throw new SecurityException("The specified keyLength or algorithm is not supported.");
		}

		/// <summary>
		/// Maps exactly one usage to one flag; any other value, including one not listed here,
		/// throws.
		/// </summary>
		internal static X509KeyUsageFlags ConvertKeyUsage(CertificateKeyUsages keyUsage)
		{
			switch (keyUsage)
			{
				case CertificateKeyUsages.DataEncipherment:
					return X509KeyUsageFlags.DataEncipherment;
				case CertificateKeyUsages.DigitalSignature:
					return X509KeyUsageFlags.DigitalSignature;
				case CertificateKeyUsages.NonRepudiation:
					return X509KeyUsageFlags.NonRepudiation;
				default:
					throw new SecurityException("The specified keyUsage is not supported.");
			}
		}
	}
}
