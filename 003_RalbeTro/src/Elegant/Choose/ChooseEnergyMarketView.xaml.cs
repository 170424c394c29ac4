/*
 * Code-behind for the energy market chooser view. The constructor only loads the XAML layout, so
 * any behavior comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.RevenueStreams;
using BelviNia.Model.RevenueStreams.Energy;

namespace RalbeTro.Elegant.Choose
{
  /// <summary>
  /// Interaction logic for ChooseEnergyMarketView.xaml
  /// </summary>
  public partial class ChooseEnergyMarketView
  {
    public ChooseEnergyMarketView()
    {
      InitializeComponent();
    }
  }
}
