// Stands in for Telerik UI for WPF (commercial, not served here): buttons, list box, context menu, busy
// indicator and the date/time pickers, each built on the matching plain WPF control.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Telerik.Windows
{
    /// <summary>Arguments of the Telerik routed events (e.g. RadContextMenu.ItemClick); Source is the element that raised it.</summary>
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs() { }

        public RadRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }

        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            if (genericHandler is RadRoutedEventHandler handler) handler(genericTarget, this);
            else base.InvokeEventHandler(genericHandler, genericTarget);
        }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Controls
{
    public class RadToggleButton : ToggleButton
    {
        static RadToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadToggleButton), new FrameworkPropertyMetadata(typeof(ToggleButton)));
        }
    }

    public class RadListBox : ListBox
    {
        static RadListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadListBox), new FrameworkPropertyMetadata(typeof(ListBox)));
        }
    }

    /// <summary>A context menu whose item clicks bubble up as one ItemClick event; RadContextMenu.ContextMenu attaches it to any element.</summary>
    public class RadContextMenu : ContextMenu
    {
        public static readonly RoutedEvent ItemClickEvent = EventManager.RegisterRoutedEvent(
            "ItemClick", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadContextMenu));

        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, OnContextMenuChanged));

        static RadContextMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadContextMenu), new FrameworkPropertyMetadata(typeof(ContextMenu)));
        }

        public event RadRoutedEventHandler ItemClick
        {
            add => AddHandler(ItemClickEvent, value);
            remove => RemoveHandler(ItemClickEvent, value);
        }

        public static RadContextMenu GetContextMenu(DependencyObject element) => (RadContextMenu)element.GetValue(ContextMenuProperty);

        public static void SetContextMenu(DependencyObject element, RadContextMenu value) => element.SetValue(ContextMenuProperty, value);

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement fe) fe.ContextMenu = (ContextMenu)e.NewValue;
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadMenuItem;
    }

    /// <summary>A menu item that raises its menu's ItemClick when clicked.</summary>
    public class RadMenuItem : MenuItem
    {
        static RadMenuItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadMenuItem), new FrameworkPropertyMetadata(typeof(MenuItem)));
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RadRoutedEventArgs(RadContextMenu.ItemClickEvent, this));
        }

        protected override DependencyObject GetContainerForItemOverride() => new RadMenuItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is RadMenuItem;
    }

    /// <summary>Shows its content, covered by a "Loading..." notice while IsBusy is true.</summary>
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            "BusyContent", typeof(object), typeof(RadBusyIndicator), new PropertyMetadata("Loading..."));

        public RadBusyIndicator()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(IsEnabledProperty, new Binding(nameof(IsBusy)) { RelativeSource = RelativeSource.TemplatedParent, Converter = new NotConverter() });
            grid.AppendChild(content);
            var overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)));
            overlay.SetBinding(VisibilityProperty, new Binding(nameof(IsBusy)) { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
            var notice = new FrameworkElementFactory(typeof(ContentPresenter));
            notice.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            notice.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            notice.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(BusyContent)) { RelativeSource = RelativeSource.TemplatedParent });
            overlay.AppendChild(notice);
            grid.AppendChild(overlay);
            // The template is assigned as a local value, so a template from a style or theme is
            // ignored in this stub, unlike Telerik's busy indicator, which takes its template from
            // its style.
            Template = new ControlTemplate(typeof(RadBusyIndicator)) { VisualTree = grid };
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public object BusyContent
        {
            get => GetValue(BusyContentProperty);
            set => SetValue(BusyContentProperty, value);
        }

        private sealed class NotConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
        }
    }

    /// <summary>A date picker whose text shows and reads dates in its own Culture (e.g. a changed ShortDatePattern).</summary>
    public class RadDateTimePicker : DatePicker
    {
        public static readonly DependencyProperty CultureProperty = DependencyProperty.Register(
            "Culture", typeof(CultureInfo), typeof(RadDateTimePicker), new PropertyMetadata(null, (d, e) => ((RadDateTimePicker)d).ShowDate()));

        private DatePickerTextBox _textBox;

        static RadDateTimePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadDateTimePicker), new FrameworkPropertyMetadata(typeof(DatePicker)));
        }

        public RadDateTimePicker()
        {
            SelectedDateChanged += (s, e) => ShowDate();
            DateValidationError += OnDateValidationError;
        }

        /// <summary>The culture dates are shown and read in; null means the thread's culture.</summary>
        public CultureInfo Culture
        {
            get => (CultureInfo)GetValue(CultureProperty);
            set => SetValue(CultureProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _textBox = GetTemplateChild("PART_TextBox") as DatePickerTextBox;
            ShowDate();
        }

        private void ShowDate()
        {
            if (_textBox == null || Culture == null || SelectedDate == null) return;
            // The picker writes its own text after this event; the culture's text goes in after it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (SelectedDate is DateTime date)
                    _textBox.Text = date.ToString(Culture.DateTimeFormat.ShortDatePattern, Culture);
            }));
        }

        private void OnDateValidationError(object sender, DatePickerDateValidationErrorEventArgs e)
        {
            // Text the picker could not read in its own culture is read in this picker's culture.
            if (Culture != null && DateTime.TryParse(e.Text, Culture, DateTimeStyles.AllowWhiteSpaces, out var date))
            {
                e.ThrowException = false;
                SelectedDate = date;
            }
        }
    }

    public class RadDatePicker : RadDateTimePicker
    {
    }

    /// <summary>A time picker: a drop-down of the times from StartTime to EndTime, TimeInterval apart.</summary>
    public class RadTimePicker : RadDateTimePicker
    {
        public static readonly DependencyProperty StartTimeProperty = DependencyProperty.Register(
            "StartTime", typeof(TimeSpan), typeof(RadTimePicker), new PropertyMetadata(TimeSpan.Zero, OnRangeChanged));

        public static readonly DependencyProperty EndTimeProperty = DependencyProperty.Register(
            "EndTime", typeof(TimeSpan), typeof(RadTimePicker), new PropertyMetadata(TimeSpan.FromHours(24), OnRangeChanged));

        public static readonly DependencyProperty TimeIntervalProperty = DependencyProperty.Register(
            "TimeInterval", typeof(TimeSpan), typeof(RadTimePicker), new PropertyMetadata(TimeSpan.FromMinutes(30), OnRangeChanged));

        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            "SelectedTime", typeof(TimeSpan?), typeof(RadTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly ComboBox _times = new ComboBox();

        public RadTimePicker()
        {
            var box = new FrameworkElementFactory(typeof(ContentPresenter));
            box.SetValue(ContentPresenter.ContentProperty, _times);
            // The DatePicker template is replaced by a bare combo box, so in this stub a time can
            // only be picked from the list, never typed. SelectedTime also stays apart from
            // SelectedDate. Telerik's time picker, by contrast, accepts typed times and keeps its
            // selected time in the same selected value as the date.
            Template = new ControlTemplate(typeof(RadTimePicker)) { VisualTree = box };
            _times.ItemStringFormat = @"hh\:mm";
            _times.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedTime)) { Source = this, Mode = BindingMode.TwoWay });
            FillTimes();
        }

        public TimeSpan StartTime
        {
            get => (TimeSpan)GetValue(StartTimeProperty);
            set => SetValue(StartTimeProperty, value);
        }

        public TimeSpan EndTime
        {
            get => (TimeSpan)GetValue(EndTimeProperty);
            set => SetValue(EndTimeProperty, value);
        }

        public TimeSpan TimeInterval
        {
            get => (TimeSpan)GetValue(TimeIntervalProperty);
            set => SetValue(TimeIntervalProperty, value);
        }

        public TimeSpan? SelectedTime
        {
            get => (TimeSpan?)GetValue(SelectedTimeProperty);
            set => SetValue(SelectedTimeProperty, value);
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((RadTimePicker)d).FillTimes();

        private void FillTimes()
        {
            var times = new List<TimeSpan>();
            if (TimeInterval > TimeSpan.Zero)
                for (var t = StartTime; t <= EndTime; t += TimeInterval) times.Add(t);
            _times.ItemsSource = times;
        }
    }
}
