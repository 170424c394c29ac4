using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab.Pro
{
  /// <summary>
  ///   Interaction logic for BaseCaseWinsView.xaml
  /// </summary>
  public partial class BaseCaseWinsView
  {
    public BaseCaseWinsView()
    {
      // Loads the XAML layout for this view.
      InitializeComponent();
    }
  }
}
