/*
 * Code-behind for a splash window that fades in over two seconds once loaded, shows a settable
 * message, and fades out over two seconds before it really closes. The first close request is
 * cancelled and starts the fade, and the fade's completion calls Close again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace PeakShaving
{
  #region Types

  public partial class SplashWindow
  {
    #region Construction and Destruction

    public SplashWindow()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    public string Message
    {
      // Returns null if the label holds non-string content.
      get => MessageLabel.Content as string;
      set => MessageLabel.Content = value;
    }

    #endregion

    #region Event Handling

    private void Window_Closing(object sender, CancelEventArgs e)
    {
      // Don’t close just yet. We’ll do that after the fade-out finishes

      Closing -= Window_Closing;
      e.Cancel = true;

      // Because the handler was detached above, the Close in Completed goes through instead of
      // restarting the fade.
      var animation = new DoubleAnimation(0, TimeSpan.FromSeconds(2));
      animation.Completed += (s, _) => Close();
      BeginAnimation(OpacityProperty, animation);
    }


    private void Window_Loaded(Object sender, RoutedEventArgs e)
    {
      // Trigger the fade-in animation

      var animation = new DoubleAnimation(1, TimeSpan.FromSeconds(2));
      BeginAnimation(OpacityProperty, animation);
    }

    #endregion
  }

  #endregion
}
