// Stand-in for the RLM licence manager (Reprise License Manager: its client library and licence server are not
// shipped here). It is compiled into 006_SolsaTia and 008_PeakShaving (their License classes build it as
// `new RLM(true)` in a static field initialiser) and ALWAYS REFUSES: no licence is ever valid through it.
// Its constructor never throws, Retry() leaves Valid false with the reason in CheckoutErrors, Checkout() throws
// LicenseException, and Close() does nothing.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using BelviNia.Model;
using static BelviNia.Model.ModuleManager;

namespace SolsaTia.Licensing
{
	public class RLM : ILicenseManager
	{
		private const string Refusal = "RLM: no licence server is available; the licence request was refused.";
		private readonly bool _noException;

		public RLM(bool noException)
		{
			_noException = noException;
			CheckoutErrors = new List<string>();
		}

		public string Name => "RLM";

		public void Retry()
		{
			CheckoutErrors = new List<string> { Refusal };
			if (!_noException)
			{
				throw new LicenseException(Refusal);
			}
		}

		public BaseLicenses BaseLicense => BaseLicenses.None;
		public bool Valid => false;
		public bool NodeLocked => true;
		public bool Permanent => false;
		public DateTime Expiration => DateTime.MinValue;
		public string CustomerId => "";

		/// <summary>The machine's host id as RLM names it (the first network adapter's address).</summary>
		public string HostId => OldHostId;

		public string OldHostId
		{
			get
			{
				try
				{
					foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
					{
						var mac = nic.GetPhysicalAddress()?.ToString();
						if (!string.IsNullOrEmpty(mac))
							return mac.ToLowerInvariant();
					}
				}
				catch (Exception)
				{
				}
				return "";
			}
		}

		public List<string> CheckoutErrors { get; private set; }

		public void Checkout(string product, string version)
		{
			throw new LicenseException(Refusal + " (" + product + " " + version + ")");
		}

		public string BaseProductVersion => "";
		public string Products => "";

		public void Close()
		{
		}
	}
}
