/*
 * Wraps a PV component for the design screen and exposes its orientation and tracking state, an
 * optimization view model for its capacity variable, and commands to open an advanced dialog or to
 * plot or export production data. Changes to the component and the ProblemChanged event both
 * recompute the default slope and azimuth from the locale's latitude. Component changes also
 * recompute the tracking flags and refresh every binding. Replacing the component moves the
 * subscription and the problem membership to the new one, and Dispose detaches the problem
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using RalbeTro.Controls.TimeSeries;
using RalbeTro.Elegant.Components;
using RalbeTro.Properties;
using RalbeTro.Utils;
using JalleTro;
using BelviNia.Model.Components;
using BelviNia.Model.Optimization;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.TimeSeries.Import;

namespace RalbeTro.Controls.Design
{
	public class PvViewModel : ComponentViewModel<PV>
	{
		[UsedImplicitly]
		public PvViewModel(PV component): base(component)
		{
			AdvancedCommand = new RelayCommand(Advanced, "PV Advanced");
			PlotProductionCommand = new RelayCommand(PlotProductionData, "Plot PV Production");
			ExportProductionCommand = new RelayCommand(ExportProductionData, "Export PV Production");

			// These run before the subscriptions, so the first values come from the current locale
			// and tracking mode.
			UpdateDefaultSlopeAndAzimuth();
			UpdatePvTrackingBooleans();

			Component.PropertyChanged += OnComponentPropertyChanged;

			var optVar = new RalbeTro.Controls.Design.Optimization.OptimizationViewModel(component, component.OptimizationVariable, true);
			this.OptimizationViewModels.Add(optVar);

			ControlsViewModel.Brinotia.ProblemChanged += OnProblemChanged;
		}

		public IList<RalbeTro.Controls.Design.Optimization.OptimizationViewModel> OptimizationViewModels { get; } = new List<RalbeTro.Controls.Design.Optimization.OptimizationViewModel>();

		public ICommand AdvancedCommand { get; }

        public ICommand PlotProductionCommand { get; }

		public ICommand ExportProductionCommand { get; }

		private void Advanced()
		{
			var w = new AdvancedWindow
			{
				Owner = System.Windows.Application.Current.MainWindow,
				DataContext = this,
				Title = "PV Advanced Properties"
			};
			w.ShowDialog();
		}

		public string DcAcRatioLongName => this.Component.IsAc ? "DC to AC Ratio" : "PV Conversion Ratio";

		public string DcAcRatioShortName => this.Component.IsAc ? "Dc/Ac Ratio" : "PV/Conv.\nRatio";

		/// <summary>
		/// The old component stops raising updates here and leaves the problem, and the new one
		/// takes its place in both.
		/// </summary>
		protected override void OnReplaceComponent(PV oldComponent, PV newComponent)
		{
			oldComponent.PropertyChanged -= OnComponentPropertyChanged;
			ControlsViewModel.Brinotia.Problem.Remove(oldComponent);
			newComponent.PropertyChanged += OnComponentPropertyChanged;
			ControlsViewModel.Brinotia.Problem.Add(newComponent);
		}

		private void OnProblemChanged(object sender, EventArgs args)
		{
			UpdateDefaultSlopeAndAzimuth();
		}

		private void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			UpdateDefaultSlopeAndAzimuth();
			UpdatePvTrackingBooleans();
			// An empty property name tells bindings that every property may have changed, so
			// derived values such as SlopeInputEnabled and the ratio labels are read again.
			RaisePropertyChanged(string.Empty);
		}

		private void UpdateDefaultSlopeAndAzimuth()
		{
			if (Component == null)
				return;

			// The default slope is the absolute latitude, so a latitude of -33.9 degrees gives a
			// slope of 33.9. The inequality check skips a write that would change nothing.
			if (Component.UseDefaultSlope &&
				Math.Abs(ControlsViewModel.Brinotia.Problem.Locale.Latitude.GetInDegrees()) != Component.SlopeSensitivity[0])
			{
				Component.SlopeSensitivity[0] = Math.Abs(ControlsViewModel.Brinotia.Problem.Locale.Latitude.GetInDegrees());
			}

			if (Component.UseDefaultAzimuth)
			{
				// Positive latitudes get azimuth 0, and a latitude of zero or below gets 180.
				var azimuth = ControlsViewModel.Brinotia.Problem.Locale.Latitude.GetInDegrees() > 0 ? 0 : 180;
				if (Component.AzimuthSensitivity[0] != azimuth)
				{
					Component.AzimuthSensitivity[0] = azimuth;
				}
			}
		}

		private void UpdatePvTrackingBooleans()
		{
			if (Component == null)
				return;
			// A tracking value not listed below leaves both flags unchanged.
			switch (Component.Tracking)
			{
				case PvTracking.None:
					this.FixedSlope = true;
					this.FixedAzimuth = true;
					break;
				case PvTracking.HorizontalSingleAxis:
				case PvTracking.VerticalSingleAxis:
				case PvTracking.TiltedSingleAxis:
				case PvTracking.TwoAxis:
					this.FixedSlope = false;
					this.FixedAzimuth = false;
					break;
				case PvTracking.HorizontalSingleAxisAzimuth:
					this.FixedSlope = false;
					this.FixedAzimuth = true;
					break;
				case PvTracking.FixedSlopeVariableAzimuth:
					this.FixedSlope = true;
					this.FixedAzimuth = false;
					break;
			}
		}

		private bool _fixedSlope;
		public bool FixedSlope
		{
			get { return _fixedSlope; }
			set { Set(ref _fixedSlope, value); }
		}

		private bool _fixedAzimuth;
		public bool FixedAzimuth
		{
			get { return _fixedAzimuth; }
			set { Set(ref _fixedAzimuth, value); }
		}

		/// <summary>
		/// The slope is editable only when the tracking mode keeps it fixed and the latitude-based
		/// default is off.
		/// </summary>
		public bool SlopeInputEnabled
		{
			get { return FixedSlope && !Component.UseDefaultSlope; }
		}

		public bool AzimuthInputEnabled
		{
			get { return FixedAzimuth && !Component.UseDefaultAzimuth; }
		}

		public decimal RatedCapacity
		{
			// This is the largest value in the decimal search space, so {0, 50, 100} gives 100.
			get { return (Component.OptimizationVariable.SearchSpace as SearchSpace<decimal>).Values.Max(); }
		}

		public bool HasProductionProfile
		{
			get
			{
				return Component.CPv || Component.UseImportedProductionData;
			}
		}

		private SimpleTimeSeries _productionTimeSeries;
		public SimpleTimeSeries ProductionTimeSeries
		{
			get
			{
				// The series is built on first read and then reused for plotting and export.
				return _productionTimeSeries ?? (_productionTimeSeries = MakeSimpleTimeSeries(
					Component.ImportedProductionData,
					"Imported Production Data (kW/kW-peak)",
					"ImportedPvProduction",
					"kW/kW-peak"));
			}
		}

		private SimpleTimeSeries MakeSimpleTimeSeries(List<decimal> values, string name, string id, string units,
			int year = 2007)
		{
			// Missing or empty data becomes 8760 hourly zeros.
			if (values == null || values.Count == 0)
				values = Enumerable.Repeat(0.0m, 8760).ToList();
			// The step is 525600 minutes divided by the value count: 8760 values give 60 and 35040
			// give 15. The division is an integer division, so a remainder is dropped.
			return new SimpleTimeSeries(values, 525600/values.Count, name, id, units, year);
		}

		private void PlotProductionData()
		{
			var dictionary = new Dictionary<string, ITimeSeries> { { "Data", ProductionTimeSeries } };
			var tsViewModel = new TimeSeriesViewModel(dictionary, null);
			var window = new TimeSeriesWindow
			{
				DataContext = tsViewModel,
				Owner = System.Windows.Application.Current.MainWindow
			};
			window.ShowDialog();
		}

		private void ExportProductionData()
		{
			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				Title = "Export"
			};
			bool? resultCancel = dialog.ShowDialog();
			const bool resultOk = true;
			// Only a true result continues; false and null both count as cancel.
			if (resultCancel != resultOk) return;
			try
			{
				TimeSeriesReader.WriteFile(dialog.FileName, ProductionTimeSeries.Values);
			}
			catch (Exception e)
			{
				System.Windows.MessageBox.Show(e.Message, "Error writing time series data",
					System.Windows.MessageBoxButton.OK);
			}
		}

		protected override string Spot
		{
			get { return "pv"; }
		}

		public override void Dispose()
		{
			base.Dispose();
			// This removes the handler added in the constructor, so problem changes no longer
			// reach this view model.
			ControlsViewModel.Brinotia.ProblemChanged -= OnProblemChanged;
		}
	}
}
