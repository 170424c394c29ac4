/*
 * Holds one hourly-or-finer time series for display, reading and writing it through a
 * caller-supplied getter and setter. UpdateFromModel turns the raw list into a SimpleTimeSeries
 * shifted from the data year to the simulation year, and it runs on construction, after every
 * import, and whenever the problem's Year changes. Import reads a file, and ImportEdit runs the
 * gap-filler dialog. Both set ImportValid, which callers check afterwards. Plot and Export work on
 * the built TimeSeries, not on the raw list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.GapFiller;
using RalbeTro.Controls.TimeSeries;
using BelviNia.Model.TimeSeries;
using BelviNia.Model.TimeSeries.Import;
using BelviNia.Utils;
using JalleTro;
using Microsoft.Win32;

namespace RalbeTro.Elegant.Utils
{
    public class TimeSeriesFieldViewModel : ControlsViewModel
    {
        private int DefaultYear { get; } = 2007;
        /// <summary>
        /// 8760 zeros, one value per hour of a 365-day year, used when the getter returns null.
        /// </summary>
        private List<float> DefaultData { get; } = Enumerable.Repeat(0f, 8760).ToList();

        private ITimeSeries _timeSeries;
        private int _dataYear;
        private string _fileName;
        private bool _importValid;

        public TimeSeriesFieldViewModel(Func<List<float>> getter, 
                                        Action<List<float>> setter,
                                        string name, 
                                        string id,
                                        string units,
                                        int? year)
        {
            Getter = getter;
            Setter = setter;
            Name = name;
            Id = id;
            BaseUnits = units;
            // With no year given, the data year falls back to Year, which is the simulation year
            // or 2007 without a problem.
            _dataYear = year ?? Year;

            ImportCommand = new RelayCommand(Import, "TSFVM Import");
            ImportEditCommand = new RelayCommand(ImportEdit, "TSFVM ImportEdit");
            PlotCommand = new RelayCommand(Plot, "TSFVM Plot");
            ExportCommand = new RelayCommand(Export, "TSFVM Export");

            UpdateFromModel();
            
            if (Brinotia?.Problem != null)
            {
                // Re-renders the series whenever the loaded problem's Year changes elsewhere.
                Brinotia.Problem.SimulationParameters.SystemControl.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "Year") UpdateFromModel();
                };
            }
        }

        public ICommand ImportCommand { get; }
        public ICommand ImportEditCommand { get; }
        public ICommand PlotCommand { get; }
        public ICommand ExportCommand { get; }

        private Func<List<float>> Getter { get; }
        private Action<List<float>> Setter { get; }

        private string Name { get; }
        private string Id { get; }
        
        private string BaseUnits { get; }
        private string Units => BaseUnits.Replace("$", CurrencySymbol);

        public ITimeSeries TimeSeries
        {
            get => _timeSeries;
            private set => Set(ref _timeSeries, value, nameof(TimeSeries));
        }
        
        public int DataYear
        {
            get => _dataYear;
            set => Set(ref _dataYear, value, nameof(DataYear));
        }

        public string FileName
        {
            get => _fileName;
            set => Set(ref _fileName, value, nameof(FileName));
        }

        public bool ImportValid
        {
            get => _importValid;
            set => Set(ref _importValid, value, nameof(ImportValid));
        }

        /// <summary>
        /// The years offered are 2000 to 2029.
        /// </summary>
        public int[] ValidYears { get; } = Enumerable.Range(2000, 30).ToArray();

        public int Year
        {
            get => Brinotia?.Problem?.SimulationParameters.SystemControl.Year ?? DefaultYear;
            // The setter does nothing without a problem or when the value is unchanged. Otherwise
            // it writes the year into the problem, notifies, and rebuilds the series for the new
            // year.
            set
            {
                if (Brinotia?.Problem == null) return;
                if (Brinotia.Problem.SimulationParameters.SystemControl.Year == value) return;
                Brinotia.Problem.SimulationParameters.SystemControl.Year = value;
                RaisePropertyChanged(nameof(Year));
                UpdateFromModel();
            }
        }

        public bool ShowYear => Brinotia?.Problem != null;

        /// <summary>
        /// Without a problem, the target year is the data year itself, which gives no shift. The
        /// step size is 525600 minutes per 365-day year divided by the value count, using integer
        /// division. For example, 8760 values give 60 and 35040 give 15.
        /// </summary>
        public void UpdateFromModel()
        {
            var values = Getter();
            if (values == null) values = DefaultData;
            
            var year = Brinotia?.Problem == null ? DataYear : Year;

            var interval = TimeSeriesLibraryEx.ShiftByDays(values.ToArray(), DataYear, year);
            var intervalPerHour = 525600 / interval.Length;
            TimeSeries = new SimpleTimeSeries(interval.Select(Convert.ToDecimal).ToList(), intervalPerHour, Name, Id, Units, year);
        }


        /// <summary>
        /// ImportValid is cleared first so that a caller sees false if the dialog is cancelled or
        /// reading fails. A year read as 0 from the file makes the user choose one. DataYear and
        /// FileName are set before the data is read, so they keep the new values even if reading
        /// then throws.
        /// </summary>
        public void Import()
        {
            ImportValid = false;
            var ofd = new OpenFileDialog{Title = "Import", DefaultExt = "*.*"};
            if (ofd.ShowDialog() != true) return;
            try
            {
                var year = TimeSeriesReader.GetYear(ofd.FileName);
                DataYear = year != 0 ? year : ImportQuestionsViewModel.Show(Year);
                FileName = ofd.FileName;
                var data = TimeSeriesReader.ReadFile(ofd.FileName).Select(Convert.ToSingle).ToList();
                Setter(data);
                UpdateFromModel();
                ImportValid = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error reading time series data", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Returns with ImportValid false when the gap-filler window is not confirmed or holds no
        /// data. Otherwise the data year is taken from the filled series' start date.
        /// </summary>
        public void ImportEdit()
        {
            ImportValid = false; 
            var viewModel = new GapFillerViewModel(DataYear);
            viewModel.Import(true);
            var wnd = new GapFillerWindow
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow,
            };
            if (wnd.ShowDialog() != true || !viewModel.HasData) return;
            DataYear = viewModel.StartDate.Year;
            FileName = viewModel.Filename;
            Setter(viewModel.GetFilledTimeSeries().Select(Convert.ToSingle).ToList());
            UpdateFromModel();
            ImportValid = true;
        }

        /// <summary>
        /// Opens a modal plot window showing the current built series under the key "Data".
        /// </summary>
        private void Plot()
        {
            var viewModel = new TimeSeriesViewModel(new Dictionary<string, ITimeSeries>{{"Data", TimeSeries}}, null);
            var window = new TimeSeriesWindow
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Writes the Values of the built TimeSeries, which UpdateFromModel made from the
        /// year-shifted data rather than the raw list from Getter. A write error is reported in a
        /// message box.
        /// </summary>
        private void Export()
        {
            var sfd = new SaveFileDialog{Title = "Export"};
            if (sfd.ShowDialog() != true) return;
            try
            {
                TimeSeriesReader.WriteFile(sfd.FileName, TimeSeries.Values);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Error writing time series data", MessageBoxButton.OK);
            }
        }

    }
}
