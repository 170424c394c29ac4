/*
 * Reads a training key from application settings, decodes it into an eight-byte packed record of
 * start date, duration and issuer, and exposes the result as a license. The constructor calls
 * Retry, which rebuilds the error list and sets Valid from both the static key check and the
 * current date. Checkout consults Valid, while Expiration, CustomerId and Products all read the
 * record decoded by the latest Retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BelviNia.Model;
using static BelviNia.Model.ModuleManager;

namespace SolsaTia.Licensing
{
	public class Temporary : ILicenseManager
	{
		#region private

		/// <summary>
		/// Sequential layout with Pack = 1 makes the fields map, in declaration order, onto
		/// consecutive decoded key bytes, so reordering or adding a field changes how every key
		/// decodes.
		/// </summary>
		[StructLayout ( LayoutKind.Sequential, Pack = 1 )]
		private struct Training
		{
			public enum Issuers
			{
				Unknown = 0,
				Peter = 11,
				John = 23,
				Marilyn = 35,
				Howard = 42,
				Aleph = 57
			};

			const int  TraingSize = 12;
			const byte Salt2      = 175;

			byte _salt0;
			byte _month;
			byte _salt2;
			byte _year;
			byte _issuer;
			byte _day;
			byte _salt1;
			byte _duration;
			public DateTime Start
			{
				// The year is stored as an offset from 1991, so a stored 30 gives 2021; a month or
				// day byte out of range makes the DateTime constructor throw.
				get { return new DateTime ( _year + 1991, _month, _day ); }
				set
				{
					_day   = (byte) value.Day;
					_month = (byte) value.Month;
					_year  = (byte) ( value.Year - 1991 );
				}
			}
			public TimeSpan Duration
			{
				get { return TimeSpan.FromDays ( _duration ); }
				set { _duration = (byte) value.Days; }
			}
			public Issuers Issuer
			{
				get
				{
					// Any stored byte that matches no declared issuer yields Unknown, which
					// ValidateKey rejects.
					foreach ( Issuers issuer in Enum.GetValues ( typeof(Issuers) ).Cast<Issuers>() )
						if ( _issuer == (byte) issuer )
							return issuer;
					return Issuers.Unknown;
				}
				set { _issuer = (byte) value; }
			}
			public override string ToString () =>
				"Training starts on: " + Start + " and lasts until " + (Start + Duration);

			public static bool ValidateKey ( string key )
			{
				Thread.Sleep ( 300 );
				// Twelve Base64 characters decode to nine bytes, enough to fill the eight-byte
				// struct.
				if ( key.Length != TraingSize )
					return false;
				var t = KeyToTraining ( key );

				if ( t._salt2 != Salt2 )
					return false;
				// A byte allows years 1991 to 2246 and durations up to 255 days; these checks
				// narrow that to 2017 to 2030 and at most 21 days.
				if ( t.Start.Year < 2017 || t.Start.Year > 2030 )
					return false;
				if ( t.Duration.Days > 21 )
					return false;
				if ( t.Issuer == Issuers.Unknown )
					return false;
				if ( DateTime.Now < t.Start )
					return false;
				if ( DateTime.Now > ( t.Start + t.Duration ) )
					return false;

				return true;
			}

			internal static Training KeyToTraining ( string key )
			{
				var        rg  = Convert.FromBase64String ( key );
				// Every byte after the first is XORed with the first; the first byte itself is
				// left as is and lands in _salt0.
				for ( var  i   = 1; i < rg.Length; i++ )
					rg [ i ] ^= rg [ 0 ];

				var t    = new Training ();
				// Only SizeOf bytes, eight here, are copied from the start of the array, so a
				// ninth decoded byte is not part of the record.
				var size = Marshal.SizeOf ( t );
				var ptr  = Marshal.AllocHGlobal ( size );
				Marshal.Copy ( rg, 0, ptr, size );
				t = (Training) Marshal.PtrToStructure ( ptr, t.GetType () );
				Marshal.FreeHGlobal ( ptr );
				return t;
			}
		}

		Training      _t;
		List<string> _errors;
		#endregion

		public Temporary ()
		{
			Retry ();
		}
		public void Retry ()
		{
			// The list is replaced on each call, so CheckoutErrors reflects only the latest
			// attempt.
			_errors = new List<string> ();
			var key = Properties.Settings.Default.TemporaryKey;
			// A missing key throws, whereas a badly formed one only marks the license invalid.
			if ( string.IsNullOrEmpty ( key ) )
				throw new LicenseException ( "No temporary key found." );
			var wellFormed = Validate ( key );
			if ( !wellFormed )
			{
				Valid = false;
				_errors.Add ( "Temporary key not valid." );
			}
			
			// Decoding runs even after a failed check, so a date message can be added beside the
			// validity one; Valid ends true only when the key is well formed and now lies inside
			// the window.
			_t = Training.KeyToTraining ( key );
			if ( DateTime.Now < _t.Start )
			{
				Valid = false;
				_errors.Add ( "Temporary key not valid until " + _t.Start );
			}
			else if ( DateTime.Now > ( _t.Start + _t.Duration ) )
			{
				Valid = false;
				_errors.Add ( "Temporary key no longer valid." );
			}
			else
				Valid = wellFormed;
		}
		public string Name => "Training";
		public BaseLicenses BaseLicense => BaseLicenses.SolviVel;
		public bool Valid { get; private set; }
		public bool NodeLocked => true;
		public bool Permanent => false;
		public DateTime Expiration => _t.Start + _t.Duration;
		public string CustomerId => _t.Issuer.ToString ();
		public string HostId => Properties.Settings.Default.Id.ToString ();
		public string OldHostId => Properties.Settings.Default.Id.ToString ();
		public List<string> CheckoutErrors => _errors;
		public void Checkout ( string product, string version )
		{
			if ( !Valid )
				throw new LicenseException ( "Temporary key not valid." );
			// Product names that parse to no Module pass silently; only PictureFinder is refused.
			if ( Enum.TryParse ( product, out Module m ) )
				if ( m == Module.PictureFinder )
					throw new LicenseException ( $"Module {m} is not supported with temporary key." );
			
		}
		public string BaseProductVersion => StaticHomerBase.Version;

		public string Products
		{
			get
			{
				var sb = new StringBuilder ();
				// Each enabled module is listed with the same expiry, since the key carries only
				// one date.
				foreach ( var m in StaticHomerBase.ModuleManager.Enabled () )
					sb.AppendLine ( $"{m} expires {Expiration}" );
				return sb.ToString ();
			}
		}
		public void Close ()
		{}
		public static bool Validate ( string key )
			=> Training.ValidateKey ( key );
	}
}
