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

        /// <summary>
        /// OK closes the dialog with a true result, which the caller takes as accepted.
        /// </summary>
        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
