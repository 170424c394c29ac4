/*
 * Code-behind for the capability editor view that only loads its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Extension.CapabilityEditor
{
    /// <summary>
    /// Interaction logic for CapabilityEditorView.xaml
    /// </summary>
    public partial class CapabilityEditorView : UserControl
    {
        public CapabilityEditorView()
        {
            InitializeComponent();
        }
    }
}
