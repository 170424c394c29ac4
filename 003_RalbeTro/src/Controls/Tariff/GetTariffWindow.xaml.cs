namespace RalbeTro.Controls.Tariff
{
  /// <summary>
  /// Interaction logic for GetTariffWindow.xaml
  /// </summary>
  public partial class GetTariffWindow
  {
    /// <summary>
    /// Creates the window from its markup.
    /// </summary>
    public GetTariffWindow()
    {
      InitializeComponent();
    }
  }
}
