namespace RalbeTro.Controls.Tariff
{
  /// <summary>
  /// Interaction logic for VisualRateView.xaml
  /// </summary>
  // ReSharper disable once UnusedMember.Global
  public partial class VisualRateView 
  {
    /// <summary>
    /// Creates the chart view from its markup.
    /// </summary>
    public VisualRateView()
    {
      InitializeComponent();
    }
  }
}
