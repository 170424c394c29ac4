using System.Windows;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// The year question of an import (an ImportQuestionsViewModel as DataContext).
    /// </summary>
    public partial class ImportQuestionsWindow : Window
    {
        public ImportQuestionsWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
