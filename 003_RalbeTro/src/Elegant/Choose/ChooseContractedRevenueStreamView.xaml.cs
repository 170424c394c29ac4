/*
 * Code-behind for the contracted revenue stream chooser view. The constructor only loads the XAML
 * layout, so any behavior comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.RevenueStreams;
using BelviNia.Model.RevenueStreams.Contracted;

namespace RalbeTro.Elegant.Choose
{
  /// <summary>
  /// Interaction logic for ChooseContractedRevenueStreamView.xaml
  /// </summary>
  public partial class ChooseContractedRevenueStreamView
  {
    public ChooseContractedRevenueStreamView()
    {
      InitializeComponent();
    }
  }
}
