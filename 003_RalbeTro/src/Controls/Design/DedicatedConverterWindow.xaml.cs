using System.Windows;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Dialog holding the dedicated converter of a component (a StorageDedicatedConverterViewModel
    /// as DataContext); edits go straight into the converter.
    /// </summary>
    public partial class DedicatedConverterWindow : Window
    {
        public DedicatedConverterWindow()
        {
            InitializeComponent();
        }
    }
}
