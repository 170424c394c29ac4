namespace RalbeTro.Controls.Results.SummaryTab.Grid {
  /// <summary>
  /// Interaction logic for NoFeasibleView.xaml
  /// </summary>
  public partial class NoFeasibleView {
    /// <summary>
    /// Code-behind for the placeholder view shown when no feasible design exists.
    /// </summary>
    public NoFeasibleView() {
      InitializeComponent();
    }
  }
}
