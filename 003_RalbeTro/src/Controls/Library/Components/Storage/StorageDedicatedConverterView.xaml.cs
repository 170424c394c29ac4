/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components.Storage
{
    public partial class StorageDedicatedConverterView : UserControl
    {
        public StorageDedicatedConverterView()
        {
            InitializeComponent();
        }
    }
}
