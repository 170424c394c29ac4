/*
 * Code-behind that loads the XAML layout and exposes a LibraryMode flag that bindings can use.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    public partial class StorageAugmentationView : UserControl
    {
        /// <summary>
        /// Registered as a bool dependency property defaulting to false, so XAML can bind or
        /// trigger on it; the LibraryMode wrapper only calls GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty LibraryModeProperty =
            DependencyProperty.Register(nameof(LibraryMode), typeof(bool), typeof(StorageAugmentationView),
                new UIPropertyMetadata(false));

        public StorageAugmentationView()
        {
            InitializeComponent();
        }

        public bool LibraryMode
        {
            get => (bool)GetValue(LibraryModeProperty);
            set => SetValue(LibraryModeProperty, value);
        }
    }
}
