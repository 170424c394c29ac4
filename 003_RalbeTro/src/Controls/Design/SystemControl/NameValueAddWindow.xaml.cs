using System.Windows;

namespace RalbeTro.Controls.Design.SystemControl
{
    /// <summary>
    /// Dialog for a new name/value parameter (a NameValueAddViewModel as DataContext); OK closes it
    /// with a true result, so the caller adds the parameter.
    /// </summary>
    public partial class NameValueAddWindow : Window
    {
        public NameValueAddWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
