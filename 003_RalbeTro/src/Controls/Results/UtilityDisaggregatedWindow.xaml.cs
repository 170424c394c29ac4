/*
 * Code-behind for a window whose only logic is loading its XAML-defined content when constructed.
 */
using System.Windows;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Results
{ 
    /// <summary>
    /// Interaction logic for UtilityDisaggregatedWindow.xaml
    /// </summary>
    public partial class UtilityDisaggregatedWindow
    {
        public UtilityDisaggregatedWindow()
        {
            InitializeComponent();
        }
    }
}
