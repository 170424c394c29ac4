/*
 * Wind resource built on TimeSeriesResource. Besides the scaled average, it keeps wind-profile
 * settings (altitude, anemometer height, autocorrelation, diurnal pattern, peak hour, a
 * logarithmic-profile switch, Weibull K) and two sensitivities for the power-law exponent and
 * surface roughness. Plain settings carry Display names, while sensitivities are hidden from
 * browsing and tagged as DesignVariables. The base class's SetData calls the SetMetadata override
 * here, which copies downloaded metadata values onto these properties. The time-series file name
 * reported through ITimeSeriesData is "Wind".
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.Serialization;
using BelviNia.Properties;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Resources
{
	[DataContract(Namespace = "")]
	[CompareCategory(Name = "Wind")]
	public class Wind : TimeSeriesResource, TimeSeries.ITimeSeriesData
	{
		/// <summary>
		/// Defaults are anemometer height 10, autocorrelation 0.85, diurnal strength 0.25, peak
		/// hour 15, Weibull K 2 and a logarithmic profile. Altitude starts at zero.
		/// </summary>
		private decimal _altitude;
		private decimal _anemometerHeight = 10.0M;
		private decimal _autocorrelationFactor = 0.85M;
		private decimal _diurnalPatternStrength = 0.25M;
		private Variable<decimal> _powerLawExponent;
		private decimal _hourOfPeakWindspeed = 15M;
		private bool _isWindSpeedProfileLogarithmic = true;
		private string _name;
		private decimal _weibullK = 2M;
		private Variable<decimal> _surfaceRoughnessLength;

		/// <summary>
		/// Each sensitivity starts with one value: 0.14 for the power-law exponent and 0.01 m for
		/// roughness. Element 0 therefore exists before SetMetadata writes to it.
		/// </summary>
		public Wind()
		{
			PowerLawExponentSensitivity = new Variable<decimal> { 0.14M };
			SurfaceRoughnessLengthSensitivity = new Variable<decimal> { 0.01M };
		}

		public override string Name
		{
			get
			{
				if (string.IsNullOrWhiteSpace(_name))
					return Properties.Resources.Wind_Name_Wind;

				return _name;
			}
			set { Set(ref _name, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "ScaledAverage", Unit = "m_s")]
		[System.ComponentModel.Browsable(false)]
		public override Variable<decimal> ScaledAnnualAverageSensitivity
		{
			get { return _scaledAnnualAverage; }
			set { Set(ref _scaledAnnualAverage, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "PowerLaw")]
		[System.ComponentModel.Browsable(false)]
		public Variable<decimal> PowerLawExponentSensitivity
		{
			get { return _powerLawExponent; }
			set { Set(ref _powerLawExponent, value); }
		}

		[DataMember]
		[DesignVariable(DecisionKind.Sensitivity, "Roughness", Unit = "m")]
		[System.ComponentModel.Browsable(false)]
		public Variable<decimal> SurfaceRoughnessLengthSensitivity
		{
			get { return _surfaceRoughnessLength; }
			set { Set(ref _surfaceRoughnessLength, value); }
		}

		[DataMember]
		[Display(Name = "Altitude")]
		public decimal Altitude
		{
			get { return _altitude; }
			set { Set(ref _altitude, value); }
		}

		[DataMember]
		[Display(Name = "Anemometer Height")]
		public decimal AnemometerHeight
		{
			get { return _anemometerHeight; }
			set { Set(ref _anemometerHeight, value); }
		}

		[DataMember]
		[Display(Name = "Autocorrelation Factor")]
		public decimal AutocorrelationFactor
		{
			get { return _autocorrelationFactor; }
			set { Set(ref _autocorrelationFactor, value); }
		}

		[DataMember]
		[Display(Name = "Diurnal Pattern Strength")]
		public decimal DiurnalPatternStrength
		{
			get { return _diurnalPatternStrength; }
			set { Set(ref _diurnalPatternStrength, value); }
		}

		[DataMember]
		[Display(Name = "Hour of Peak Wind Speed")]
		public decimal HourOfPeakWindspeed
		{
			get { return _hourOfPeakWindspeed; }
			set { Set(ref _hourOfPeakWindspeed, value); }
		}

		[DataMember]
		[Display(Name = "Is Wind Speed Profile Logarithmic")]
		public bool IsWindSpeedProfileLogarithmic
		{
			get { return _isWindSpeedProfileLogarithmic; }
			set { Set(ref _isWindSpeedProfileLogarithmic, value); }
		}

		[DataMember]
		[Display(Name = "Weibull K")]
		public decimal WeibullK
		{
			get { return _weibullK; }
			set { Set(ref _weibullK, value); }
		}

		/// <summary>
		/// Called from SetData inside a try; decimal.Parse uses the invariant culture and throws on
		/// bad text, so values parsed before a failure are kept and later keys are skipped.
		/// </summary>
		protected override void SetMetadata(IDictionary<string, string> metadata)
		{
			// Metadata keys do not match property names. OneHourCorrelation feeds
			// AutocorrelationFactor, Shape feeds WeibullK, DiurnalStrength feeds
			// DiurnalPatternStrength, and PeakWindGmt feeds HourOfPeakWindspeed. Absent keys leave
			// the current value.
			if (metadata.ContainsKey("AnemometerHeight"))
				AnemometerHeight = decimal.Parse(metadata["AnemometerHeight"], CultureInfo.InvariantCulture);

			if (metadata.ContainsKey("OneHourCorrelation"))
				AutocorrelationFactor = decimal.Parse(metadata["OneHourCorrelation"], CultureInfo.InvariantCulture);

			if (metadata.ContainsKey("Shape"))
				WeibullK = decimal.Parse(metadata["Shape"], CultureInfo.InvariantCulture);

			if (metadata.ContainsKey("DiurnalStrength"))
				DiurnalPatternStrength = decimal.Parse(metadata["DiurnalStrength"], CultureInfo.InvariantCulture);

			if (metadata.ContainsKey("PeakWindGmt"))
				HourOfPeakWindspeed = decimal.Parse(metadata["PeakWindGmt"], CultureInfo.InvariantCulture);

			// This overwrites element 0 in place instead of assigning a new Variable, so any
			// further sensitivity values stay.
			if (metadata.ContainsKey("RoughnessLengthAggregate"))
				SurfaceRoughnessLengthSensitivity[0] = decimal.Parse(metadata["RoughnessLengthAggregate"], CultureInfo.InvariantCulture);
		}

		string TimeSeries.ITimeSeriesData.TimeSeriesFileName
		{
			get { return "Wind"; }
		}
	}
}
