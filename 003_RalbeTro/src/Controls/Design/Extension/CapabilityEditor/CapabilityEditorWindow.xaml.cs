/*
 * Code-behind for the capability editor's modal window; it only loads its XAML.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.Extension.CapabilityEditor
{
    public partial class CapabilityEditorWindow : Window
    {
        public CapabilityEditorWindow()
        {
            InitializeComponent();
        }
    }
}
