/*
 * Code-behind for the HelioScope login view. WPF cannot bind PasswordBox.Password, so each change
 * is copied into the HelioScopeViewModel's Password by hand.
 */
using System.Windows;
using System.Windows.Controls;


namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Interaction logic for HelioscopeView.xaml
    /// </summary>
    public partial class HelioscopeView : UserControl
    {
        public HelioscopeView()
        {
            InitializeComponent();
        }

        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var pass = sender as PasswordBox;
            // The change is ignored when the DataContext is not a HelioScopeViewModel.
            if (!(DataContext is HelioScopeViewModel model))
            {
                return;
            }
            model.Password = pass?.Password;
        }
    }
}
