using System.Windows;

namespace RalbeTro.Controls.Design.Extension.ParameterEditor
{
    /// <summary>
    /// Interaction logic for ParameterEditorWindow.xaml
    /// </summary>
    public partial class ParameterEditorWindow : Window
    {
        /// <summary>
        /// Content is bound to a ParameterEditorViewModel set as DataContext by Show.
        /// </summary>
        public ParameterEditorWindow()
        {
            InitializeComponent();
        }
    }
}
