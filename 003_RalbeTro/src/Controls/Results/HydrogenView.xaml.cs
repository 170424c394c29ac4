/*
 * Code-behind for the hydrogen production view; it only initializes the XAML-defined components.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.ChartView;

namespace RalbeTro.Controls.Results
{
  public partial class HydrogenView
  {
    public HydrogenView()
    {
      this.InitializeComponent();
    }
  }
}
