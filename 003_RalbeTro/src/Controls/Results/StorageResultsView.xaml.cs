/*
 * Code-behind for the storage results view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
  public partial class StorageResultsView
  {
    public StorageResultsView()
    {
      InitializeComponent();
    }
  }
}
