/*
 * Option enums for encryption algorithm, key length, PKCS #7 output encoding and certificate key
 * usage; each enum's first member is its zero default.
 */
namespace Sunny.Lib
{
	public enum EncryptionAlgorithm
	{
		RC2,
		RC4,
		Des,
		TripleDes
	}

	public enum EncryptionKeyLength
	{
		KeyLengthMaximum,
		KeyLength40Bits,
		KeyLength56Bits,
		KeyLength128Bits
	}

	public enum Pkcs7EncodingType
	{
		Binary,
		Base64
	}

	public enum CertificateKeyUsages
	{
		DataEncipherment,
		DigitalSignature,
		NonRepudiation
	}
}
