/*
 * Code-behind for the storage view. The constructor only loads the XAML layout, and nothing else
 * runs here.
 */
using System.Windows.Controls;
using BelviNia.Model.Components;
using RalbeTro.Controls;
using RalbeTro.Controls.Design;
using BelviNia.Model;

namespace RalbeTro.Elegant.Components
{
  /// <summary>
  /// Interaction logic for StorageView.xaml
  /// </summary>
  public partial class StorageView
  {
    public StorageView()
    {
      InitializeComponent();
    }
  }
}
