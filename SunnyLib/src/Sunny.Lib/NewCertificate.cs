using System;
using System.Security.Cryptography.X509Certificates;

namespace Sunny.Lib
{
	/// <summary>
	/// A NewCertificate wraps the .NET X509Certificate2 with the same object model
	/// semantics and metadata as that from Microsoft CAPICOM.  X509Certificate2 is
	/// backed by a native handle like Microsoft's ICertContext object.
	/// </summary>
	public class NewCertificate
	{
		/// <summary>
		/// Internal use only.
		/// </summary>
		private X509Certificate2 certificate;

		/// <summary>
		/// Wraps the given X509Certificate2.
		/// </summary>
		/// <param name="certificate">The X509Certificate2 to wrap.</param>
		public NewCertificate(X509Certificate2 certificate)
		{
			// No null check: ToString and GetCertificateContext assume a certificate was given.
			this.certificate = certificate;
		}

		/// <summary>
		/// This method may be used to retrieve the underlying .NET certificate.
		/// </summary>
		public X509Certificate2 NativeCertificate
		{
			get
			{
				return this.certificate;
			}
		}

		/// <summary>
		/// This method simply outputs the Subject and issuing entities of this Certificate to a String value.
		/// </summary>
		/// <returns>A String containing the Subject and issuing entities of this Certificate</returns>
		override public string ToString()
		{
			return string.Format("Subject: {0} Issuer: {1}", this.certificate.Subject, this.certificate.Issuer);
		}

		/// <summary>
		/// This method returns the underlying native certificate handle (not a managed pointer).
		/// </summary>
		public IntPtr GetCertificateContext()
		{
			// The handle belongs to the wrapped certificate and is only meaningful while that
			// certificate is alive.
			return this.certificate.Handle;
		}
	}
}
