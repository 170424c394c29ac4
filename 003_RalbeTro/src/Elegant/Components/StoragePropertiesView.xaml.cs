/*
 * Code-behind for the storage properties view. Its only logic sends hyperlink clicks through
 * AdService with the "storage" tag.
 */
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Services;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Elegant.Components
{
  /// <summary>
  /// Interaction logic for StoragePropertiesView.xaml
  /// </summary>
  public partial class StoragePropertiesView
  {
    public StoragePropertiesView()
    {
      InitializeComponent();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "storage");
      // Marking the event handled stops it from routing to other handlers once the redirect has
      // been issued.
      e.Handled = true;
    }
  }
}
