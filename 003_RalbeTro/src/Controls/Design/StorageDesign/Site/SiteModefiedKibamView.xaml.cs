/*
 * Code-behind for the modified KiBaM site view. It loads its markup and registers its own
 * LibraryMode boolean dependency property with a default of false, read and written through the
 * dependency property system.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.StorageDesign.Site
{
    public partial class SiteModifiedKibamView
    {
        public SiteModifiedKibamView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty LibraryModeProperty =
            DependencyProperty.Register("LibraryMode", typeof(bool), typeof(SiteModifiedKibamView), new UIPropertyMetadata(false));

        public bool LibraryMode
        {
            get { return (bool)GetValue(LibraryModeProperty); }
            set { SetValue(LibraryModeProperty, value); }
        }
    }
}
