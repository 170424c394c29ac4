/*
 * Code-behind for the hydrogen tank results view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
  public partial class HydrogenTankResultsView
  {
    public HydrogenTankResultsView()
    {
      InitializeComponent();
    }
  }
}
