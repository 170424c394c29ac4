using System.Windows;

namespace RalbeTro.Controls.Design.Variables
{
    /// <summary>
    /// Dialog hosting the SensitivityVariablesEditorView; its DataContext is a
    /// SensitivityVariablesEditorViewModel, which the caller saves when the dialog returns true.
    /// </summary>
    public partial class SensitivityVariablesEditorWindow : Window
    {
        public SensitivityVariablesEditorWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
