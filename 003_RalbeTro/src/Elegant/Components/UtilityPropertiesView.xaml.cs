/*
 * Code-behind for the utility properties view. It adds a ShowButtons dependency property that
 * markup can set or bind, and it sends hyperlink clicks through AdService with the "utility" tag.
 */
using RalbeTro.Controls;
using BelviNia.Services;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Elegant.Components
{
  /// <summary>
  /// Interaction logic for UtilityPropertiesView.xaml
  /// </summary>
  public partial class UtilityPropertiesView
  {
    public UtilityPropertiesView()
    {
      InitializeComponent();
    }

    public bool ShowButtons
    {
      get { return (bool) GetValue(ShowButtonsProperty); }
      set { SetValue(ShowButtonsProperty, value); }
    }

    /// <summary>
    /// The property is registered with a default of false, so it reads false until markup or a
    /// caller sets it.
    /// </summary>
    public static readonly DependencyProperty ShowButtonsProperty =
      DependencyProperty.Register("ShowButtons",
        typeof(bool), typeof(UtilityPropertiesView), new PropertyMetadata(false));

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "utility");
      // Marking the event handled stops it from routing further after AdService has handled the
      // link.
      e.Handled = true;
    }
  }
}
