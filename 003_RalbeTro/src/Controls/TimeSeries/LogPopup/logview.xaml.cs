/*
 * Shows the dispatch log for one time step and lets the user move through time. LogViewModel keeps
 * a selected date and time, and Next and Back shift it by one step size. Each change raises
 * LogText, which turns the time into a step index counted from the start of its year and asks the
 * DispatchLog for that step's text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelviNia.Model.Results;
using JalleTro;
using Telerik.Windows.Documents.FormatProviders.Rtf;
using UserControl = System.Windows.Controls.UserControl;

namespace RalbeTro.Controls.TimeSeries.LogPopup
{
    /// <summary>
    ///     Interaction logic for LogView.xaml
    /// </summary>
    public partial class LogView : UserControl
    {
        public LogView()
        {
            InitializeComponent();
        }
    }

    public class LogViewModel : ViewModelBase
    {
        private readonly int _timeStepSizeInMinutes;
        private readonly DispatchLog _dispatchLog;

        private DateTime _selectedDateTime;

        public LogViewModel(DispatchLog dl, DateTime initialDateTime, int timeStepSizeInMinutes)
        {
            _dispatchLog = dl;
            SelectedDateTime = initialDateTime;
            _timeStepSizeInMinutes = timeStepSizeInMinutes;
            NextCommand = new RelayCommand(Next, "LogNext");
            BackCommand = new RelayCommand(Back, "LogBack");
        }

        public DateTime SelectedDateTime
        {
            get => _selectedDateTime;
            set
            {
                // LogText is raised only when Set reports a change, so assigning the same time
                // does not refresh the text.
                if (Set(ref _selectedDateTime, value))
                    RaisePropertyChanged(nameof(LogText));
            }
        }

        public string LogText => _dispatchLog.ExportString(Timestep);

        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }

        private void Next()
        {
            SelectedDateTime = SelectedDateTime.AddMinutes(_timeStepSizeInMinutes);
        }

        private void Back()
        {
            SelectedDateTime = SelectedDateTime.AddMinutes(-_timeStepSizeInMinutes);
        }

        /// <summary>
        /// Minutes since 1 January of the same year, divided by the step size and truncated. For
        /// example, 25 hours into the year with 60-minute steps gives 1500 / 60 = 25. Crossing into
        /// a new year starts again at 0.
        /// </summary>
        private int Timestep => (int) (SelectedDateTime - new DateTime(SelectedDateTime.Year, 1, 1)).TotalMinutes /
                                _timeStepSizeInMinutes;
    }
}
