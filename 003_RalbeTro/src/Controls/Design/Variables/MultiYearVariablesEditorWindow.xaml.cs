using System.Windows;

namespace RalbeTro.Controls.Design.Variables
{
    /// <summary>
    /// Shows a MultiYearVariablesEditorViewModel (its DataContext); edits apply to the model as they
    /// are made.
    /// </summary>
    public partial class MultiYearVariablesEditorWindow : Window
    {
        public MultiYearVariablesEditorWindow()
        {
            InitializeComponent();
        }
    }
}
