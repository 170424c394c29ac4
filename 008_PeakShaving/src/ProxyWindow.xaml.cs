/*
 * Code-behind for a proxy window; it only initializes its XAML content.
 */
using System.Windows;

namespace PeakShaving
{
  public partial class ProxyWindow
  {
    #region Construction and Destruction

    public ProxyWindow()
    {
      InitializeComponent();
     }

    #endregion
  }
}
