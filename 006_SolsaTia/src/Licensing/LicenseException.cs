/*
 * Exception subclass with no added members; its three constructors forward the message and inner
 * exception to Exception.
 */
using System;

namespace SolsaTia.Licensing
{
	public class LicenseException : Exception
	{
		public LicenseException() { }
		public LicenseException(string message) : base(message) { }
		public LicenseException(string message, Exception inner) : base(message, inner) { }
	}
}
