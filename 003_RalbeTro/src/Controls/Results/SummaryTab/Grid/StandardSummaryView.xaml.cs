namespace RalbeTro.Controls.Results.SummaryTab.Grid {
  /// <summary>
  /// Interaction logic for StandardSummaryView.xaml
  /// </summary>
  public partial class StandardSummaryView {
    /// <summary>
    /// Code-behind for the standard summary view with metrics grid and cash flow chart.
    /// </summary>
    public StandardSummaryView() {
      InitializeComponent();
    }
  }
}
