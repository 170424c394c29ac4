using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab.Pro
{
  /// <summary>
  ///   Interaction logic for StandardSummaryView.xaml
  /// </summary>
  public partial class StandardSummaryView
  {
    public StandardSummaryView()
    {
      // Loads the XAML layout for this view.
      InitializeComponent();
    }
  }
}
