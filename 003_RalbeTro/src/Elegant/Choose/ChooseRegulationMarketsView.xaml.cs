/*
 * Code-behind for the regulation market chooser view. The constructor only loads the XAML layout,
 * so any behavior comes from the markup it defines.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.RevenueStreams;
using BelviNia.Model.RevenueStreams.Regulation;
using Telerik.Windows.Controls;

namespace RalbeTro.Elegant.Choose
{
  /// <summary>
  /// Interaction logic for ChooseRegulationMarketView.xaml
  /// </summary>
  public partial class ChooseRegulationMarketView
  {
    public ChooseRegulationMarketView()
    {
      InitializeComponent();
    }
  }
}
