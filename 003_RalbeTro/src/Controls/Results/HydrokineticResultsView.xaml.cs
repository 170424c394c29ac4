/*
 * Code-behind for the hydrokinetic results view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
  public partial class HydrokineticResultsView
  {
    public HydrokineticResultsView()
    {
      InitializeComponent();
    }
  }
}
