/*
 * Code-behind for the resource dependency editor view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Interaction logic for ResourceDependencyEditorView.xaml
    /// </summary>
    public partial class ResourceDependencyEditorView : UserControl
    {
        public ResourceDependencyEditorView()
        {
            InitializeComponent();
        }
    }
}
