/*
 * A bare WPF window with no logic of its own; its markup supplies the whole layout.
 */
using System.Windows;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Hosts DedicatedConverterResultsView (DataContext: DedicatedConverterResultsViewModel).
    /// </summary>
    public partial class DedicatedConverterResultsWindow : Window
    {
        public DedicatedConverterResultsWindow()
        {
            // Builds the window's elements from its markup; they stay null until this call.
            InitializeComponent();
        }
    }
}
