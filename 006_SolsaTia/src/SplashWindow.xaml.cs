/*
 * A splash window with a settable status message that fades in over two seconds on load and fades
 * out over two seconds before it really closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }

        public string Message
        {
            get => MessageLabel.Content as string;
            set => MessageLabel.Content = value;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The handler unhooks itself first, so the Close() after the fade goes through instead
            // of being cancelled again.
            Closing -= Window_Closing;
            e.Cancel = true;
            // With no From value the fade starts at the current opacity.
            var fade = new DoubleAnimation(0, TimeSpan.FromSeconds(2));
            fade.Completed += (s, _) => { Close(); };
            BeginAnimation(OpacityProperty, fade);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var fadein = new DoubleAnimation(1, TimeSpan.FromSeconds(2));
            BeginAnimation(OpacityProperty, fadein);
        }
    }
}
