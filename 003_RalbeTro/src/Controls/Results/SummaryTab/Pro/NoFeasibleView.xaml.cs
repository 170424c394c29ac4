using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab.Pro
{
  /// <summary>
  ///   Interaction logic for NoFeasibleView.xaml
  /// </summary>
  public partial class NoFeasibleView
  {
    public NoFeasibleView()
    {
      // Loads the XAML layout for this view.
      InitializeComponent();
    }
  }
}
