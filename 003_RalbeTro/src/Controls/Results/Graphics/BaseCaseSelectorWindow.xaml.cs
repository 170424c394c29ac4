using System.Windows;

namespace RalbeTro.Controls.Results.Graphics
{
    /// <summary>
    /// Hosts BaseCaseSelectorView (DataContext: BaseCaseSelectorViewModel); OK keeps the selected case as the base case.
    /// </summary>
    public partial class BaseCaseSelectorWindow : Window
    {
        public BaseCaseSelectorWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
