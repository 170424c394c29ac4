/*
 * Code-behind for a cost and optimization user control. Its only addition is a bindable
 * LibraryMode flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Utils
{
    /// <summary>
    /// Interaction logic for Cost_OptimizationView.xaml
    /// </summary>
    public partial class Cost_OptimizationView : UserControl
    {
        /// <summary>
        /// Is registered as a dependency property so that it can be bound or styled from XAML; its
        /// default is false.
        /// </summary>
        public static readonly DependencyProperty LibraryModeProperty = DependencyProperty.Register(
            "LibraryMode", typeof(bool), typeof(Cost_OptimizationView), new UIPropertyMetadata(default(bool)));

        public bool LibraryMode
        {
            get { return (bool) GetValue(LibraryModeProperty); }
            set { SetValue(LibraryModeProperty, value); }
        }

        public Cost_OptimizationView()
        {
            InitializeComponent();
        }
    }
}
