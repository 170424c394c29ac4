/*
 * Code-behind for a lifetime view. It exposes a bindable LibraryMode flag, registered as a WPF
 * dependency property that defaults to false and is reached through the LibraryMode wrapper.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Optimization
{
    public partial class LifetimeView
    {
        public static readonly DependencyProperty LibraryModeProperty = DependencyProperty.Register(
            "LibraryMode", typeof(bool), typeof(LifetimeView), new UIPropertyMetadata(false));

        public LifetimeView()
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
