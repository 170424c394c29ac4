using BelviNia.Utils;

namespace RalbeTro.Controls.Results.SummaryTab.Grid {
  /// <summary>
  /// Interaction logic for BaseCaseWinsView.xaml
  /// </summary>
  public partial class BaseCaseWinsView {
    /// <summary>
    /// Code-behind for the base-case-wins summary view.
    /// </summary>
    public BaseCaseWinsView() {
      InitializeComponent();
    }
  }
}
