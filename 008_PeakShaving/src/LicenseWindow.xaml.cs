/*
 * Code-behind for a license window that opens clicked hyperlinks in an external browser and closes
 * on a button click.
 */
using System.Windows;
using System.Windows.Navigation;

namespace PeakShaving
{
  /// <summary>
  /// Interaction logic for LicenseWindow.xaml
  /// </summary>
  public partial class LicenseWindow
  {
    public LicenseWindow()
    {
      InitializeComponent();
    }


    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      RalbeTro.Utils.Browser.Launch(e.Uri.AbsoluteUri);
      // Marking the event handled stops WPF from processing the navigation request any further.
      e.Handled = true;
    }


    private void Close_OnClick(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
