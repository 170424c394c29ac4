/*
 * Defines what a license source must offer: validity, node locking, permanence, expiry, and
 * customer and host identifiers. It also gathers checkout errors and lets callers retry, check out
 * a product by name and version, and close.
 */
using System;
using System.Collections.Generic;
using BelviNia.Model;
using static BelviNia.Model.ModuleManager;

namespace SolsaTia.Licensing
{
	public interface ILicenseManager
	{
		string Name { get; }
		void Retry ();
		BaseLicenses BaseLicense { get; }
		bool Valid { get; }
		bool NodeLocked { get; }
		bool Permanent { get; }
		DateTime Expiration { get; }
		string CustomerId { get; }
		string HostId { get; }
		string OldHostId { get; }
		List<string> CheckoutErrors { get; }
		void Checkout ( string product, string version );
		string BaseProductVersion { get; }
		string Products { get; }
		void Close ();
	}
}
