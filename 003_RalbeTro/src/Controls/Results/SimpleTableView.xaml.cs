/*
 * Reusable table control that shows SimpleInfo rows in a Telerik RadGridView. Its dependency
 * properties let the hosting XAML set the row source and the captions for the name and value
 * columns. They also control whether a second value column, units and column headers are shown.
 * The focus handler clears the grid's selection once keyboard focus moves elsewhere.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace RalbeTro.Controls.Results
{
  public partial class SimpleTableView
  {
    /// <summary>
    /// Registered as object, but the ItemsSource wrapper casts to IList&lt;SimpleInfo&gt;, so a
    /// value of any other type stored here makes the getter throw.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object),
      typeof(SimpleTableView), new PropertyMetadata(null));

    /// <summary>
    /// The name column defaults to the localized Quantity caption. Both value headers default to
    /// the same localized Value caption until overridden.
    /// </summary>
    public static readonly DependencyProperty NameHeaderProperty = DependencyProperty.Register(nameof(NameHeader), typeof(string),
      typeof(SimpleTableView), new PropertyMetadata(Properties.Resources.ResultsView_Quantity));

    public static readonly DependencyProperty HeaderProperty =
      DependencyProperty.Register(nameof(Header), typeof(string),
        typeof(SimpleTableView), new PropertyMetadata(Properties.Resources.ResultsView_Value));

    public static readonly DependencyProperty Header2Property =
      DependencyProperty.Register(nameof(Header2), typeof(string),
        typeof(SimpleTableView), new PropertyMetadata(Properties.Resources.ResultsView_Value));

    /// <summary>
    /// The second value column is off by default, while units and column headers are on.
    /// </summary>
    public static readonly DependencyProperty Show2Property = DependencyProperty.Register(nameof(Show2), typeof(bool),
      typeof(SimpleTableView), new PropertyMetadata(false));

    public static readonly DependencyProperty ShowUnitsProperty = DependencyProperty.Register(nameof(ShowUnits), typeof(bool),
      typeof(SimpleTableView), new PropertyMetadata(true));

    public static readonly DependencyProperty ShowColumnHeadersProperty = DependencyProperty.Register(nameof(ShowColumnHeaders),
      typeof(bool), typeof(SimpleTableView), new PropertyMetadata(true));

    public SimpleTableView()
    {
      InitializeComponent();
    }

    public IList<SimpleInfo> ItemsSource
    {
      get => (IList<SimpleInfo>) GetValue(ItemsSourceProperty);
      set => SetValue(ItemsSourceProperty, value);
    }

    public string NameHeader
    {
      get => (string) GetValue(NameHeaderProperty);
      set => SetValue(NameHeaderProperty, value);
    }

    public string Header
    {
      get => (string) GetValue(HeaderProperty);
      set => SetValue(HeaderProperty, value);
    }

    public string Header2
    {
      get => (string) GetValue(Header2Property);
      set => SetValue(Header2Property, value);
    }

    public bool Show2
    {
      get => (bool) GetValue(Show2Property);

      set => SetValue(Show2Property, value);
    }

    public bool ShowUnits
    {
      get => (bool) GetValue(ShowUnitsProperty);
      set => SetValue(ShowUnitsProperty, value);
    }

    public bool ShowColumnHeaders
    {
      get => (bool) GetValue(ShowColumnHeadersProperty);
      set => SetValue(ShowColumnHeadersProperty, value);
    }

    /// <summary>
    /// The sender is cast to RadGridView, so this handler must only be attached to a grid. The
    /// selection is cleared whenever the element receiving focus is anything other than the grid
    /// itself.
    /// </summary>
    private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      RadGridView rg = (RadGridView) sender;
      if (e.NewFocus != rg)
        rg.UnselectAll();
    }
  }
}
