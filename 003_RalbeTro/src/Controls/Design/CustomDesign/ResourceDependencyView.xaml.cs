/*
 * Code-behind for a resource dependency view that exposes a bindable LibraryMode flag, false by
 * default, for its XAML or parent to set.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Interaction logic for ResourceDependencyView.xaml
    /// </summary>
    public partial class ResourceDependencyView : UserControl
    {
        public static readonly DependencyProperty LibraryModeProperty = DependencyProperty.Register("LibraryMode", typeof (bool), typeof (ResourceDependencyView), new UIPropertyMetadata(false));

        public ResourceDependencyView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// WPF bindings go to LibraryModeProperty directly rather than through this CLR wrapper, so
        /// logic placed in these accessors would be skipped.
        /// </summary>
        public bool LibraryMode
        {
            get { return (bool) GetValue(LibraryModeProperty); }
            set { SetValue(LibraryModeProperty, value); }
        }
    }
}
