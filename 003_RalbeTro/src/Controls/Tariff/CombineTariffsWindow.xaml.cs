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
  }
}
