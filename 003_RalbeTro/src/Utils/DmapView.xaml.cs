/*
 * Shows a time series as a day-by-day colour map, with one column per day and one row per time of
 * day, plus a colour key, axis ticks and hover tooltips giving value and date. Setting TimeSeries
 * or TimeSeriesBoolean, or a Colors change from the view model, calls InvalidateProperties. That
 * sets a flag and queues CommitProperties once at Background priority. CommitProperties clears the
 * flag and calls Update, which builds the bitmap through DmapChart and configures the key, so
 * several changes in one pass cause a single redraw.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils.Ported;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Trace = System.Diagnostics.Trace;

namespace RalbeTro.Utils
{
    //////////////////////////////////////////////////////////////////////
    /// Represents a single Daily Time Series Map = DTSM
    /// Originally known as a DMAP
    //////////////////////////////////////////////////////////////////////
    public partial class DmapView
    {
        //Implementation partly borrowed from:
        //https://msdn.microsoft.com/en-us/library/system.windows.threading.dispatchersynchronizationcontext%28v=vs.90%29.aspx
        //Motivation: Postpone property updates until all properties were set and the UI is finished displaying them.
        bool _invalidProperties = false;

        /// <summary>
        /// Only TimeSeries and TimeSeriesBoolean carry a change callback. Changing Title, Units,
        /// Year, the range or DisplayKey alone does not redraw the map until another change or an
        /// explicit Update call.
        /// </summary>
        public static readonly DependencyProperty TimeSeriesProperty = DependencyProperty.Register("TimeSeries", typeof(ITimeSeries), typeof(DmapView), new PropertyMetadata(null, OnDependencyPropertyChanged));
        public static readonly DependencyProperty TimeSeriesBooleanProperty = DependencyProperty.Register("TimeSeriesBoolean", typeof(System.Collections.Generic.List<bool>), typeof(DmapView), new PropertyMetadata(null, OnDependencyPropertyChanged));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(DmapView), new PropertyMetadata(null));
        public static readonly DependencyProperty UnitsProperty = DependencyProperty.Register("Units", typeof(string), typeof(DmapView), new PropertyMetadata(null));
        public static readonly DependencyProperty TipUnitsProperty = DependencyProperty.Register("TipUnits", typeof(string), typeof(DmapView), new PropertyMetadata(null));
        /// <summary>
        /// The default "N2" formats hovered values with two decimals, so 3.14159 shows as 3.14 in
        /// the current culture.
        /// </summary>
        public static readonly DependencyProperty TipFormatProperty = DependencyProperty.Register("TipFormat", typeof(string), typeof(DmapView), new PropertyMetadata("N2"));

        /// <summary>
        /// Each new id is copied into ViewModel.PlotId. The default "default" is never passed on,
        /// since WPF does not run the change callback for a default value.
        /// </summary>
        public static readonly DependencyProperty ColorSchemeGroupIdProperty =
            DependencyProperty.Register("ColorSchemeGroupId", typeof(string), typeof(DmapView), new PropertyMetadata("default", OnColorSchemeGroupIdChanged));

        /// <summary>
        /// Used for the tooltip date when TimeSeries?.Year gives null, for example when only
        /// TimeSeriesBoolean is set.
        /// </summary>
        public static readonly DependencyProperty YearProperty = DependencyProperty.Register("Year", typeof(int), typeof(DmapView), new PropertyMetadata(2007));

        /// <summary>
        /// Null means the bound comes from the data; a value overrides the computed bound in
        /// Update.
        /// </summary>
        public static readonly DependencyProperty RangeMinProperty = DependencyProperty.Register("RangeMin", typeof(decimal?), typeof(DmapView), new PropertyMetadata());
        public static readonly DependencyProperty RangeMaxProperty = DependencyProperty.Register("RangeMax", typeof(decimal?), typeof(DmapView), new PropertyMetadata());
        public static readonly DependencyProperty DisplayKeyProperty = DependencyProperty.Register("DisplayKey", typeof(bool), typeof(DmapView), new PropertyMetadata(true));

        private DmapViewModel ViewModel { get; } = new DmapViewModel();


        public DmapView()
        {
            InitializeComponent();

            // A new colour scheme from the view model takes the same deferred redraw path as a
            // data change.
            ViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(DmapViewModel.Colors))
                {
                    InvalidateProperties();
                }
            };
        }

        public ITimeSeries TimeSeries
        {
            get { return (ITimeSeries)GetValue(TimeSeriesProperty); }
            set { SetValue(TimeSeriesProperty, value); }
        }

        public System.Collections.Generic.List<bool> TimeSeriesBoolean
        {
            get { return (System.Collections.Generic.List<bool>)GetValue(TimeSeriesBooleanProperty); }
            set { SetValue(TimeSeriesBooleanProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Units
        {
            get { return (string)GetValue(UnitsProperty); }
            set { SetValue(UnitsProperty, value); }
        }

        public string TipUnits
        {
            get { return (string)GetValue(TipUnitsProperty); }
            set { SetValue(TipUnitsProperty, value); }
        }

        public string TipFormat
        {
            get { return (string)GetValue(TipFormatProperty); }
            set { SetValue(TipFormatProperty, value); }
        }

        private static void OnColorSchemeGroupIdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var view = (DmapView)sender;
            view.ViewModel.PlotId = (string)args.NewValue;
        }

        public string ColorSchemeGroupId
        {
            get { return (string)GetValue(ColorSchemeGroupIdProperty); }
            set { SetValue(ColorSchemeGroupIdProperty, value); }
        }

        public int Year
        {
            get { return (int)GetValue(YearProperty); }
            set { SetValue(YearProperty, value); }
        }

        public decimal? RangeMin
        {
            get { return (decimal?)GetValue(RangeMinProperty); }
            set { SetValue(RangeMinProperty, value); }
        }

        public decimal? RangeMax
        {
            get { return (decimal?)GetValue(RangeMaxProperty); }
            set { SetValue(RangeMaxProperty, value); }
        }

        public bool DisplayKey
        {
            get { return (bool)GetValue(DisplayKeyProperty); }
            set { SetValue(DisplayKeyProperty, value); }
        }


        /// <summary>
        /// Without TimeSeries the range stays 0 to 1. With it, missing RangeMin/RangeMax are taken
        /// from the data and both bounds go through MathFunctions.DetermineCleverExtrema. Any
        /// explicit bound then replaces its adjusted counterpart.
        /// </summary>
        public void Update()
        {
            var bitmap = (ImageSource)null;
            var min = default(decimal);
            var max = decimal.One;

            if (TimeSeries != null)
            {
                var minOfSeries = RangeMin ?? TimeSeries.Values.Min();
                var maxOfSeries = RangeMax ?? TimeSeries.Values.Max();

                MathFunctions.DetermineCleverExtrema(minOfSeries, maxOfSeries, out min, out max);
            }
            if (RangeMin.HasValue)
                min = RangeMin.Value;
            if (RangeMax.HasValue)
                max = RangeMax.Value;

            if (TimeSeries != null)
            {
                bitmap = DmapChart.CreateBitmap(TimeSeries, min, max, ViewModel.Colors);
            }

            // Checked after TimeSeries, so if both are set the boolean map is the one shown.
            if (TimeSeriesBoolean != null)
            {
                bitmap = DmapChart.CreateBitmap(TimeSeriesBoolean);
            }



            Dmap.Source = bitmap;

            // A boolean map gets the two-colour Binary key with 2 divisions; otherwise the key
            // uses the view model's scheme with 5 divisions over min to max.
            bool isBinary = TimeSeriesBoolean != null;
            Key.Minimum = (double)min;
            Key.Maximum = (double)max;
            Key.ColorScheme = isBinary ? ColorScheme.Binary : ViewModel.Colors;
            Key.Divisions = isBinary ? 2 : 5;
        }

        private void Dmap_MouseMove(object sender, MouseEventArgs e)
        {
            var image = sender as Image;
            if (image == null) return;

            var pos = e.GetPosition(image);

            // Maps the pointer to a day index: with the image 730 wide, pos.X 365 gives
            // 365*364/730 = 182.
            var x = (int)(pos.X * (364d / image.ActualWidth));
            var value = "";
            var maxRange = 0;

            if (TimeSeries != null)
            {
                maxRange = TimeSeries.Values.Count;
            }

            if (TimeSeriesBoolean != null)
            {
                maxRange = TimeSeriesBoolean.Count;
            }

            // When neither series has data, nothing happens and no tooltip is set.
            if (maxRange == 0)
            {
                return;
            }

            // Steps per day, assuming a 365-day year; 8760 hourly values give 24.
            var step = maxRange / (365);// number of days in year for now
            // Measured from the bottom because CreateBitmap puts the first step of each day in the
            // bottom row. With height 240 and step 24, pos.Y 60 gives (240-60)*24/240 = 18.
            var y = (int)((image.ActualHeight - pos.Y) * (step / image.ActualHeight));

            // An out-of-range index throws and is swallowed, leaving value empty while the tooltip
            // still shows the date.
            try
            {
                if (TimeSeries != null)
                {
                    value = TimeSeries.Values[x * step + y].ToString(TipFormat);
                }

                if (TimeSeriesBoolean != null)
                {
                    // True reads as "off" and false as "on"; in the bitmap true is black and false
                    // forest green.
                    value = TimeSeriesBoolean[x * step + y] ? "off" : "on";
                }
            }
            catch { }

            var unit = !string.IsNullOrWhiteSpace(TipUnits) ? TipUnits : Units;
            // Day x plus y*24/step hours: x 182, y 18 and step 24 give 1 January plus 182 days at
            // 18:00.
            var date = new System.DateTime(TimeSeries?.Year ?? Year, 1, 1).AddDays(x).AddHours(y * 24.0 / step);
            image.ToolTip = $"Value: {value} {unit}\n{date:dddd, dd MMMM yyyy h:mm tt}";
        }

        /// <summary>
        /// Converts a step index to clock time: step 37 of 48 per day is 37*24/48 = 18.5 hours, so
        /// h is 18 and min is 30, giving "18:30".
        /// </summary>
        private string TimeStepToString(int timestep, int timestepsPerDay)
        {
            var h = ((int)(timestep * 24.0 / timestepsPerDay));
            var min = (int)((timestep * 24.0 / timestepsPerDay - h) * 60);

            return $"{h:00}:{min:00}";
        }

        /// <summary>
        /// Tick positions T are fractions of the axis length. The vertical axis labels hours of the
        /// day and the horizontal axis labels days of the year.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            VerticalAxis.Ticks = new[]
            {
                new Tick{ T = 0, Label = "0"},
                new Tick{ T = 0.25, Label = "6"},
                new Tick{ T = 0.50, Label = "12"},
                new Tick{ T = 0.75, Label = "18"},
                new Tick{ T = 1, Label = "24"},
            };
            HorizontalAxis.Ticks = new System.Collections.Generic.List<Tick>
            {
                new Tick{ T = 0.00, Label = "1"},
                new Tick{ T = 0.25, Label = "90"},
                new Tick{ T = 0.50, Label = "180"},
                new Tick{ T = 0.75, Label = "270"},
                new Tick{ T = 1, Label = "365"},
            };
            ColorSchemesMenu.ItemsSource = ViewModel.AvailableSchemes;
        }

        private void MenuItem_OnClick(object sender, RadRoutedEventArgs args)
        {
            // The clicked item's DataContext is one of the AvailableSchemes entries bound in
            // OnLoaded. If the view model then reports a Colors change, the constructor's handler
            // schedules a redraw.
            ViewModel.SelectItem((DmapViewModel.Item)((RadMenuItem)args.Source).DataContext);
        }

        static void OnDependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var component = (DmapView)sender;
            component.InvalidateProperties();
        }

        /// <summary>
        /// The flag makes repeated calls a no-op until the queued callback runs, so a burst of
        /// property sets yields one Update. The callback runs on the dispatcher of the calling
        /// thread.
        /// </summary>
        private void InvalidateProperties()
        {
            if (_invalidProperties)
                return;
            _invalidProperties = true;

            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                CommitProperties);
        }

        /// <summary>
        /// The flag is cleared before Update, so changes made during Update queue a fresh pass.
        /// Only InvalidOperationException is caught and traced, such as Values.Min() on an empty
        /// TimeSeries; other exceptions propagate.
        /// </summary>
        private void CommitProperties()
        {
            if (_invalidProperties == false)
                return;

            _invalidProperties = false;
            try
            {
                Update();
            }
            catch (System.InvalidOperationException ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
