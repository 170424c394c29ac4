using BelviNia.Utils;

namespace RalbeTro.Controls.Results.SummaryTab.Front {
  /// <summary>
  /// Interaction logic for NoFeasibleView.xaml
  /// </summary>
  public partial class NoFeasibleView {
    /// <summary>
    /// Code-behind for the no-feasible-solution placeholder.
    /// </summary>
    public NoFeasibleView() {
      InitializeComponent();
    }
  }
}
