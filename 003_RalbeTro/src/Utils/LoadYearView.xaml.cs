/*
 * Edits a year of hourly values held in one flat, month-major list of 288 decimals, where entry
 * month*24 + hour holds that month's value for that hour. Setting Values rebuilds Rows as 24
 * YearRowViewModel objects, one per hour with a column per month, and subscribes to each row so an
 * edited cell is written straight back into the same list. When CopyToRight is on, a month setter
 * pushes its value along to every later month in the row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using BelviNia.Model;
using System;
using BelviNia.Data;
using BelviNia.Utils;

namespace RalbeTro.Utils
{
  /// <summary>
  /// Interaction logic for LoadYearView.xaml
  /// </summary>
  public partial class LoadYearView
  {
    /// <summary>
    /// One hour of the year grid; each month setter reads the owning view's CopyToRight through _v.
    /// </summary>
    public class YearRowViewModel : ModelBase
    {
      private readonly LoadYearView _v;
      
      public int Hour { get; private set; }
      
      public YearRowViewModel(LoadYearView v, int hour)
      {
        _v = v;
        Hour = hour;
      }

      private decimal _jan;

      public decimal Jan
      {
        get { return _jan; }
        set
        {
          // A change smaller than 0.0001, such as 1.00005 over 1.0, counts as no change, so
          // nothing is raised; this is also what ends the copy chain.
          if (Math.Abs(_jan - value) < 0.0001M) { return;}
          _jan = value;
          // Assignment runs right to left: Feb = Jan runs Feb's setter, which sets Mar, and so on,
          // so the value reaches every month through Dec; the outer Mar assignment then finds an
          // equal value and returns, and later months raise their notifications before Jan does.
          if (_v.CopyToRight) Mar = Feb = Jan;
          RaisePropertyChanged("Jan");
        }
      }

      private decimal _feb;
      public decimal Feb
      {
        get { return _feb; }
        set
        {
          if (Math.Abs(_feb - value) < 0.0001M) { return; }
          _feb = value;
          if (_v.CopyToRight) Apr = Mar = Feb;
          RaisePropertyChanged("Feb");
        }
      }

      private decimal _mar;
      public decimal Mar
      {
        get { return _mar; }
        set
        {
          if (Math.Abs(_mar - value) < 0.0001M) { return;}
          _mar = value;
          if (_v.CopyToRight) May = Apr = Mar;
          RaisePropertyChanged("Mar");
        }
      }

      private decimal _apr;
      public decimal Apr
      {
        get { return _apr; }
        set
        {
          if (Math.Abs(_apr - value) < 0.0001M) { return; }
          _apr = value;
          if (_v.CopyToRight) Jun = May = Apr;
          RaisePropertyChanged("Apr");
        }
      }

      private decimal _may;
      public decimal May
      {
        get { return _may; }
        set
        {
          if (Math.Abs(_may - value) < 0.0001M) { return; }
          _may = value;
          if (_v.CopyToRight) Jul = Jun = May;
          RaisePropertyChanged("May");
        }
      }

      private decimal _jun;
      public decimal Jun
      {
        get { return _jun; }
        set
        {
          if (Math.Abs(_jun - value) < 0.0001M) { return; }
          _jun = value;
          if (_v.CopyToRight) Aug = Jul = Jun;
          RaisePropertyChanged("Jun");
        }
      }

      private decimal _jul;
      public decimal Jul
      {
        get { return _jul; }
        set
        {
          if (Math.Abs(_jul - value) < 0.0001M) { return; }
          _jul = value;
          if (_v.CopyToRight) Sep = Aug = Jul;
          RaisePropertyChanged("Jul");
        }
      }

      private decimal _aug;
      public decimal Aug
      {
        get { return _aug; }
        set
        {
          if (Math.Abs(_aug - value) < 0.0001M) { return; }
          _aug = value;
          if (_v.CopyToRight) Oct = Sep = Aug;
          RaisePropertyChanged("Aug");
        }
      }

      private decimal _sep;
      public decimal Sep
      {
        get { return _sep; }
        set
        {
          if (Math.Abs(_sep - value) < 0.0001M) { return; }
          _sep = value;
          if (_v.CopyToRight) Nov = Oct = Sep;
          RaisePropertyChanged("Sep");
        }
      }

      private decimal _oct;
      public decimal Oct
      {
        get { return _oct; }
        set
        {
          if (Math.Abs(_oct - value) < 0.0001M) { return; }
          _oct = value;
          if (_v.CopyToRight) Dec = Nov = Oct;
          RaisePropertyChanged("Oct");
        }
      }

      private decimal _nov;
      public decimal Nov
      {
        get { return _nov; }
        set
        {
          if (Math.Abs(_nov - value) < 0.0001M) { return; }
          _nov = value;
          // Nov has only Dec to its right, and Dec copies nowhere.
          if (_v.CopyToRight) Dec = Nov;
          RaisePropertyChanged("Nov");
        }
      }

      private decimal _dec;
      public decimal Dec
      {
        get { return _dec; }
        set
        {
          if (Math.Abs(_dec - value) < 0.0001M) { return; }
          _dec = value;
          RaisePropertyChanged("Dec");
        }
      }
    }

    public static readonly DependencyProperty ValuesProperty = DependencyProperty.Register("Values", typeof(IList<decimal>), typeof(LoadYearView), 
      new PropertyMetadata(null, OnValuesChanged));

    /// <summary>
    /// The list needs at least 288 entries; a null or non-list value leaves the current Rows in
    /// place.
    /// </summary>
    private static void OnValuesChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
      var x = args.NewValue as IList<decimal>;
      if (x == null) return;
      var v = sender as LoadYearView;

      var rows = new YearRowViewModel[24];
      foreach (var i in Enumerable.Range(0, 24))
      {
        // If CopyToRight is already on, each initializer cascades to later months, but the later
        // initializers then set their own values, so every month ends with its own entry.
        rows[i] = new YearRowViewModel(v, i)
        {
          Jan = x[i],
          Feb = x[24 + i],
          Mar = x[48 + i],
          Apr = x[72 + i],
          May = x[96 + i],
          Jun = x[120 + i],
          Jul = x[144 + i],
          Aug = x[168 + i],
          Sep = x[192 + i],
          Oct = x[216 + i],
          Nov = x[240 + i],
          Dec = x[264 + i]
        };
        // Subscribed only after the initializer, so loading the rows writes nothing back into the
        // list.
        rows[i].PropertyChanged += v.Row_OnPropertyChanged;
      }

      v.Rows = rows;
    }

    /// <summary>
    /// Maps a month column name to its block of 24 entries in Values; any other property name is
    /// ignored by Row_OnPropertyChanged.
    /// </summary>
    private Dictionary<string, int> _months = new Dictionary<string, int>{
      {"Jan", 0}, {"Feb", 1}, {"Mar", 2}, {"Apr", 3}, {"May", 4}, {"Jun", 5}, {"Jul", 6}, {"Aug", 7}, {"Sep", 8}, {"Oct", 9}, {"Nov", 10}, {"Dec", 11}
    };

    private void Row_OnPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      // Get the value of the relevant field and update the load list via the parent Values property
      if (!_months.ContainsKey(args.PropertyName)) return;
      var row = sender as YearRowViewModel;

      // Reads the changed month's value by reflection, using the property name from the event.
      var value = (decimal) row.GetType().GetProperty(args.PropertyName).GetValue(row);

      // Writes into the existing list in place, e.g. Mar at hour 5 goes to index 2*24 + 5 = 53;
      // Values itself is not reassigned, so OnValuesChanged does not rebuild Rows.
      Values[_months[args.PropertyName] * 24 + row.Hour] = value;
    }

    public IList<decimal> Values
    {
      get { return GetValue(ValuesProperty) as IList<decimal>; }
      set { SetValue(ValuesProperty, value); }
    }

    /// <summary>
    /// Registered without metadata, so it starts false and copying is off.
    /// </summary>
    public static readonly DependencyProperty CopyToRightProperty = DependencyProperty.Register("CopyToRight", typeof (bool), typeof (LoadYearView));
    
    public bool CopyToRight
    {
      get { return (bool) GetValue(CopyToRightProperty); }
      set { SetValue(CopyToRightProperty, value); }
    }

    public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(IList<YearRowViewModel>), typeof(LoadYearView));
    
    public IList<YearRowViewModel> Rows
    {
      get { return GetValue(RowsProperty) as IList<YearRowViewModel>; }
      set { SetValue(RowsProperty, value); }
    }

    public LoadYearView()
    {
      InitializeComponent();
    }
  }
}
