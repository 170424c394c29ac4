/*
 * Loads the storage component create view's XAML layout, and no other behaviour lives in this
 * code-behind.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    public partial class StorageComponentCreateView : UserControl
    {
        public StorageComponentCreateView()
        {
            InitializeComponent();
        }
    }
}
