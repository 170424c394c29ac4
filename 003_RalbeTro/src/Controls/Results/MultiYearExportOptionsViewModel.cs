/*
 * Holds the choices for exporting multi-year results to a file: the target path, the step size,
 * all years or one chosen year, and a start year. Browse updates Filename through a save-file
 * dialog. Open only raises the OpenFile flag, which callers read afterwards. A handler on the
 * object's own PropertyChanged event turns AllYears on whenever Step becomes Yearly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using JalleTro;
using System.Collections.Generic;

namespace RalbeTro.Controls.Results
{
	internal class MultiYearExportOptionsViewModel : ViewModelBase
	{
		private readonly int _numYears;
		private readonly int _simulationTimeStep;

		public MultiYearExportOptionsViewModel(int selectedYearIndex, int numYears, int simulationTimeStepMinutes)
		{
			_numYears = numYears;
			SelectedYearIndex = selectedYearIndex;
			_simulationTimeStep = simulationTimeStepMinutes;
			// The default target is data.csv in the user's documents folder, until Browse picks
			// another file.
			_filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data.csv");
			AllYears = true;
			BrowseCommand = new RelayCommand(Browse, "Multiyear export browse");
			SaveCommand = new RelayCommand(Save, "Multiyear export save");
			OpenCommand = new RelayCommand(Open, "Multiyear export open");
			// The handler runs when Step's change notification fires. Choosing Yearly therefore
			// overrides a false AllYears, while other steps leave AllYears unchanged.
			PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName == nameof(Step))
				{
					if (Step == StepSizes.Yearly) AllYears = true;
				}
			};
		}

		public bool OpenFile
		{
			get;
			private set;
		}

		private bool _allYears;

		public bool AllYears
		{
			get => _allYears;
			set => Set(ref _allYears, value);
		}

		private string _filename;

		public string Filename
		{
			get => _filename;
			set => Set(ref _filename, value);
		}

		private StepSizes _step;

		public StepSizes Step
		{
			get => _step;
			set => Set(ref _step, value);
		}

		public List<int> YearsList
		{
			// Years are numbered from 1 and the list is rebuilt on every read. For example, a
			// _numYears of 3 gives [1, 2, 3].
			get { return Enumerable.Range(1, _numYears).ToList(); }
		}

		public int SelectedYear
		{
			// SelectedYearIndex is zero-based, so index 0 maps to year 1. An index below 0, or at
			// or above _numYears, throws ArgumentOutOfRangeException.
			get { return YearsList[SelectedYearIndex]; }
		}

		private int _selectedYearIndex;
		public int SelectedYearIndex
		{
			get => _selectedYearIndex;
			set => Set(ref _selectedYearIndex, value);
		}

		/// <summary>
		/// For example, a time step of 15 gives "15 Minutes".
		/// </summary>
		public string SimulationTimeStepLabel => $"{_simulationTimeStep} Minutes";

		private int _startYear = 2007;
		public int StartYear
		{
			get => _startYear;
			set => Set(ref _startYear, value);
		}

		public System.Windows.Input.ICommand BrowseCommand { get; set; }

		public System.Windows.Input.ICommand SaveCommand { get; set; }

		public System.Windows.Input.ICommand OpenCommand { get; set; }

		public void Browse()
		{
			var dlg = new SaveFileDialog()
			{
				InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				FileName = "data.csv",
				Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*"
			};
			// Cancelling or closing the dialog leaves Filename unchanged.
			if (dlg.ShowDialog() != true) return;
			Filename = dlg.FileName;
		}

		public void Save()
		{
		}

		public void Open()
		{
			// Only Open sets this flag. Because OpenFile is an auto-property, setting it raises no
			// change notification.
			OpenFile = true;
		}
	}
}
