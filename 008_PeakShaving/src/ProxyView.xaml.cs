/*
 * Code-behind that connects a PasswordBox to the proxy view model by hand: each edit is stored
 * through the model's encrypting setter, and on load the box is filled from the decrypted stored
 * value.
 */
using System.Windows;
using System.Windows.Controls;
using SolsaTia;

namespace PeakShaving
{
  public partial class ProxyView
  {
    #region Construction and Destruction

    public ProxyView()
    {
      InitializeComponent();
    }

    #endregion

    #region Event Handling

    private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
    {
      var passwordBox = (PasswordBox)sender;

      // If the DataContext is not a ProxyViewModel, the edit is silently dropped.
      if(DataContext is ProxyViewModel vm)
      {
        vm.Model.SetEncryptedPassword(passwordBox.Password);
      }
    }


    private void ProxyView_OnLoaded(object sender, RoutedEventArgs e)
    {
      if(!(DataContext is ProxyViewModel vm))
      {
        return;
      }

      // Setting Password raises PasswordChanged, so the loaded value is written back through
      // SetEncryptedPassword.
      PasswordBox.Password = vm.Model.GetDecryptedPassword();
    }

    #endregion
  }
}
