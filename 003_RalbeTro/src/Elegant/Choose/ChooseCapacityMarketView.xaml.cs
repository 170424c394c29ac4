/*
 * Code-behind for the capacity market chooser view. The constructor only loads the XAML layout, so
 * any behavior comes from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.RevenueStreams;
using BelviNia.Model.RevenueStreams.Capacity;

namespace RalbeTro.Elegant.Choose
{
  /// <summary>
  /// Interaction logic for ChooseCapacityMarketView.xaml
  /// </summary>
  public partial class ChooseCapacityMarketView
  {
    public ChooseCapacityMarketView()
    {
      InitializeComponent();
    }
  }
}
