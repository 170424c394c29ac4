namespace RalbeTro.Controls.Tariff
{
  using System.Windows.Controls;
  using Telerik.Windows.Controls;

  /// <summary>
  /// Interaction logic for CombineTariffsWindow.xaml
  /// </summary>
  public partial class CombineTariffsWindow
  {
    /// <summary>
    /// Creates the window from its markup.
    /// </summary>
    public CombineTariffsWindow()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Accepts both chosen tariffs; the caller combines them on a true result.
    /// </summary>
    private void Ok_OnClick(object sender, System.Windows.RoutedEventArgs e)
    {
      DialogResult = true;
    }
  }
}
