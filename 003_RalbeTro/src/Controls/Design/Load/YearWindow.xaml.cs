/*
 * Edits a monthly load profile as two grids of 24 rows, one for weekdays and one for weekends,
 * where each row is an hour with one value per month. The constructor unpacks the profile's
 * 288-value arrays into rows. An edit can ripple rightward to later months, and from a weekday row
 * to the weekend row of the same hour. Any row change marks the model modified. Ok writes modified
 * grids back as new arrays and closes with a true result, while Cancel asks before discarding
 * modified data.
 */
using System;
using System.Windows;
using System.Windows.Input;

using JalleTro;
using BelviNia.Model.LoadFancy;

namespace RalbeTro.Controls.Design.Load
{
    /// <summary>
    /// Every row setter reads the two CopyTo flags at the moment of an edit, so changing a flag
    /// affects later edits only, not values already copied.
    /// </summary>
    internal class YearViewModel : ControlsViewModel
    {
        private IMonthlyProfile _data;
        private bool _isModified;
        private bool _copyToRight;
        private bool _copyToWeekend;

        /// <summary>
        /// Both CopyTo flags start on. Profile arrays are laid out month-major, with index = month
        /// * 24 + hour and January as month 0. For example, March at hour 5 comes from index 2 * 24
        /// + 5 = 53.
        /// </summary>
        public YearViewModel(IMonthlyProfile data)
        {
            _data = data;
            OkCommand = new RelayCommand(o => Ok((Window)o), "LY Ok");
            CancelCommand = new RelayCommand(o => Cancel((Window)o), "LY Cancel");
            // Each grid has one row per hour of the day.
            Weekends = new YearGridView[24];
            Weekdays = new YearGridView[24];
            CopyToRight = true;
            CopyToWeekend = true;
            for (var i = 0; i < 24; i++)
            {
                // Hour is assigned first because the month setters use it to find the matching
                // weekday and weekend rows. With CopyToRight on, each month assignment here also
                // overwrites every later month. The next assignment in the initializer corrects
                // that, so after Dec each field holds its own profile value.
                Weekends[i] = new YearGridView(this)
                {
                    Hour = i,
                    Jan = _data.Weekends[i + 0],
                    Feb = _data.Weekends[i + 24],
                    Mar = _data.Weekends[i + 48],
                    Apr = _data.Weekends[i + 72],
                    May = _data.Weekends[i + 96],
                    Jun = _data.Weekends[i + 120],
                    Jul = _data.Weekends[i + 144],
                    Aug = _data.Weekends[i + 168],
                    Sep = _data.Weekends[i + 192],
                    Oct = _data.Weekends[i + 216],
                    Nov = _data.Weekends[i + 240],
                    Dec = _data.Weekends[i + 264]
                };
                // The array slot is filled only after this initializer finishes. While these
                // values are assigned, Weekdays[i] does not yet hold this row, so the
                // weekday-to-weekend copy condition does not match it and the weekend row just
                // loaded is kept.
                Weekdays[i] = new YearGridView(this)
                {
                    Hour = i,
                    Jan = _data.Weekdays[i + 0],
                    Feb = _data.Weekdays[i + 24],
                    Mar = _data.Weekdays[i + 48],
                    Apr = _data.Weekdays[i + 72],
                    May = _data.Weekdays[i + 96],
                    Jun = _data.Weekdays[i + 120],
                    Jul = _data.Weekdays[i + 144],
                    Aug = _data.Weekdays[i + 168],
                    Sep = _data.Weekdays[i + 192],
                    Oct = _data.Weekdays[i + 216],
                    Nov = _data.Weekdays[i + 240],
                    Dec = _data.Weekdays[i + 264]
                };
                // Handlers are attached after loading, so the initial values do not count as
                // modifications. Any later change does count, including one copied in from another
                // row.
                Weekdays[i].PropertyChanged += (sender, args) => IsModified = true;
                Weekends[i].PropertyChanged += (sender, args) => IsModified = true;
            }
            IsModified = false;
        }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Passed straight through from the profile for the view to read.
        /// </summary>
        public bool IsSynthetic => _data.IsSynthetic;

        public bool IsModified
        {
            get { return _isModified; }
            set { Set(ref _isModified, value); }
        }

        /// <summary>
        /// Indexed by hour 0 to 23; the row setters look up their sibling rows here by Hour.
        /// </summary>
        public System.Collections.Generic.IList<YearGridView> Weekends { get; }

        public System.Collections.Generic.IList<YearGridView> Weekdays { get; }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and makes that call return
        /// true.
        /// </summary>
        private void Ok(Window window)
        {
            Savechanges();
            window.DialogResult = true;
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false, and the profile
        /// stays untouched because nothing has been written back. The discard prompt defaults to
        /// Cancel, which keeps the window open.
        /// </summary>
        private void Cancel(Window window)
        {
            if (IsModified)
            {
                var result = MessageBox.Show(window, Properties.Resources.YearViewModel_cancel_The_data_has_been_modified__discard_your_changes_, Properties.Resources.YearViewModel_cancel_Discard_Changes_, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel);
                if (result == MessageBoxResult.OK)
                {
                    window.Close();
                }
            }
            else
            {
                window.Close();
            }
        }

        /// <summary>
        /// Does nothing when no edit happened, keeping the original arrays. Otherwise it packs the
        /// rows back with the same month * 24 + hour layout the constructor uses. It then assigns
        /// fresh 288-element arrays, replacing the profile's weekday and weekend data in one step
        /// each.
        /// </summary>
        private void Savechanges()
        {
            if (IsModified)
            {
                var newWeekends = new float[288];
                var newWeekdays = new float[288];
                for (var i = 0; i < 24; i++)
                {
                    newWeekends[i + 0] = Weekends[i].Jan;
                    newWeekends[i + 24] = Weekends[i].Feb;
                    newWeekends[i + 48] = Weekends[i].Mar;
                    newWeekends[i + 72] = Weekends[i].Apr;
                    newWeekends[i + 96] = Weekends[i].May;
                    newWeekends[i + 120] = Weekends[i].Jun;
                    newWeekends[i + 144] = Weekends[i].Jul;
                    newWeekends[i + 168] = Weekends[i].Aug;
                    newWeekends[i + 192] = Weekends[i].Sep;
                    newWeekends[i + 216] = Weekends[i].Oct;
                    newWeekends[i + 240] = Weekends[i].Nov;
                    newWeekends[i + 264] = Weekends[i].Dec;
                    newWeekdays[i + 0] = Weekdays[i].Jan;
                    newWeekdays[i + 24] = Weekdays[i].Feb;
                    newWeekdays[i + 48] = Weekdays[i].Mar;
                    newWeekdays[i + 72] = Weekdays[i].Apr;
                    newWeekdays[i + 96] = Weekdays[i].May;
                    newWeekdays[i + 120] = Weekdays[i].Jun;
                    newWeekdays[i + 144] = Weekdays[i].Jul;
                    newWeekdays[i + 168] = Weekdays[i].Aug;
                    newWeekdays[i + 192] = Weekdays[i].Sep;
                    newWeekdays[i + 216] = Weekdays[i].Oct;
                    newWeekdays[i + 240] = Weekdays[i].Nov;
                    newWeekdays[i + 264] = Weekdays[i].Dec;
                }
                _data.Weekdays = newWeekdays;
                _data.Weekends = newWeekends;
            }
        }

        public bool CopyToRight
        {
            get { return _copyToRight; }
            set { Set(ref _copyToRight, value); }
        }

        public bool CopyToWeekend
        {
            get { return _copyToWeekend; }
            set { Set(ref _copyToWeekend, value); }
        }

        /// <summary>
        /// One grid row: the values of a single hour across the twelve months. It keeps a
        /// back-reference to the owning view model to reach the copy flags and the sibling grids.
        /// </summary>
        public class YearGridView : BelviNia.Model.ModelBase
        {
            private readonly YearViewModel _yvm;
            private float _jan;
            private float _feb;
            private float _mar;
            private float _apr;
            private float _may;
            private float _jun;
            private float _jul;
            private float _aug;
            private float _sep;
            private float _oct;
            private float _nov;
            private float _dec;

            public YearGridView(YearViewModel yvm)
            {
                _yvm = yvm;
            }

            public int Hour { get; set; }

            /// <summary>
            /// Every month setter follows the same pattern. A change of 0.0001 or less is ignored,
            /// which also ends the ripple when a later month already holds the value; for example,
            /// setting 1.00005 over 1.0 changes nothing. Otherwise the field is stored and, if
            /// CopyToRight is on, the next month is set to it. If CopyToWeekend is on and this is
            /// the weekday row, the weekend row of the same hour gets the value. Only then is the
            /// change raised.
            /// </summary>
            public float Jan
            {
                get { return _jan; }
                set
                {
                    if (Math.Abs(_jan - value) > 0.0001)
                    {
                        _jan = value;
                        // Assigning through the property chains the copy: Feb sets Mar, and so on
                        // to Dec. Editing January at hour 8 to 3 with CopyToRight on therefore
                        // puts 3 in all twelve months of that row.
                        if (_yvm.CopyToRight) Feb = Jan;
                        // This runs the weekend row's own setter, so with CopyToRight still on,
                        // the weekend row ripples rightward too.
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Jan = value;
                        // Raised after the copies, so later months have already raised their own
                        // changes by the time listeners see Jan.
                        RaisePropertyChanged("Jan");
                    }
                }
            }

            public float Feb
            {
                get { return _feb; }
                set
                {
                    if (Math.Abs(_feb - value) > 0.0001)
                    {
                        _feb = value;
                        if (_yvm.CopyToRight) Mar = Feb;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Feb = value;
                        RaisePropertyChanged("Feb");
                    }
                }
            }

            public float Mar
            {
                get { return _mar; }
                set
                {
                    if (Math.Abs(_mar - value) > 0.0001)
                    {
                        _mar = value;
                        if (_yvm.CopyToRight) Apr = Mar;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Mar = value;
                        RaisePropertyChanged("Mar");
                    }
                }
            }

            public float Apr
            {
                get { return _apr; }
                set
                {
                    if (Math.Abs(_apr - value) > 0.0001)
                    {
                        _apr = value;
                        if (_yvm.CopyToRight) May = Apr;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Apr = value;
                        RaisePropertyChanged("Apr");
                    }
                }
            }

            public float May
            {
                get { return _may; }
                set
                {
                    if (Math.Abs(_may - value) > 0.0001)
                    {
                        _may = value;
                        if (_yvm.CopyToRight) Jun = May;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].May = value;
                        RaisePropertyChanged("May");
                    }
                }
            }

            public float Jun
            {
                get { return _jun; }
                set
                {
                    if (Math.Abs(_jun - value) > 0.0001)
                    {
                        _jun = value;
                        if (_yvm.CopyToRight) Jul = Jun;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Jun = value;
                        RaisePropertyChanged("Jun");
                    }
                }
            }

            public float Jul
            {
                get { return _jul; }
                set
                {
                    if (Math.Abs(_jul - value) > 0.0001)
                    {
                        _jul = value;
                        if (_yvm.CopyToRight) Aug = Jul;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Jul = value;
                        RaisePropertyChanged("Jul");
                    }
                }
            }

            public float Aug
            {
                get { return _aug; }
                set
                {
                    if (Math.Abs(_aug - value) > 0.0001)
                    {
                        _aug = value;
                        if (_yvm.CopyToRight) Sep = Aug;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Aug = value;
                        RaisePropertyChanged("Aug");
                    }
                }
            }

            public float Sep
            {
                get { return _sep; }
                set
                {
                    if (Math.Abs(_sep - value) > 0.0001)
                    {
                        _sep = value;
                        if (_yvm.CopyToRight) Oct = Sep;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Sep = value;
                        RaisePropertyChanged("Sep");
                    }
                }
            }

            public float Oct
            {
                get { return _oct; }
                set
                {
                    if (Math.Abs(_oct - value) > 0.0001)
                    {
                        _oct = value;
                        if (_yvm.CopyToRight) Nov = Oct;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Oct = value;
                        RaisePropertyChanged("Oct");
                    }
                }
            }

            public float Nov
            {
                get { return _nov; }
                set
                {
                    if (Math.Abs(_nov - value) > 0.0001)
                    {
                        _nov = value;
                        if (_yvm.CopyToRight) Dec = Nov;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Nov = value;
                        RaisePropertyChanged("Nov");
                    }
                }
            }

            public float Dec
            {
                get { return _dec; }
                set
                {
                    // Dec has no month to its right, so only the weekend copy applies.
                    if (Math.Abs(_dec - value) > 0.0001)
                    {
                        _dec = value;
                        if (_yvm.CopyToWeekend && Equals(_yvm.Weekdays[Hour]))
                            _yvm.Weekends[Hour].Dec = value;
                        RaisePropertyChanged("Dec");
                    }
                }
            }

            /// <summary>
            /// Shows the hour number as the row's text.
            /// </summary>
            public override string ToString()
            {
                return Hour.ToString();
            }
        }
    }

    /// <summary>
    /// Interaction logic for YearWindow.xaml
    /// </summary>
    public partial class YearWindow : Window
    {
        public YearWindow()
        {
            InitializeComponent();
        }
    }
}
