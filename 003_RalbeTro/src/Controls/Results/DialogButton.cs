using System.Windows;
using System.Windows.Controls.Primitives;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Lets a dialog's markup close it with a positive result: a button with
    /// DialogButton.IsAccept="True" sets its window's DialogResult to true when clicked, after
    /// any command bound to it has run. For windows whose code-behind has no OK handler.
    /// </summary>
    public static class DialogButton
    {
        public static readonly DependencyProperty IsAcceptProperty = DependencyProperty.RegisterAttached(
            "IsAccept", typeof(bool), typeof(DialogButton), new PropertyMetadata(false, OnIsAcceptChanged));

        public static bool GetIsAccept(DependencyObject element) => (bool)element.GetValue(IsAcceptProperty);

        public static void SetIsAccept(DependencyObject element, bool value) => element.SetValue(IsAcceptProperty, value);

        private static void OnIsAcceptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ButtonBase button)) return;
            button.Click -= OnClick;
            if ((bool)e.NewValue) button.Click += OnClick;
        }

        private static void OnClick(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow((DependencyObject)sender);
            // DialogResult can only be set on a window shown with ShowDialog; any other is closed.
            if (window == null) return;
            try
            {
                window.DialogResult = true;
                return;
            }
            catch (System.InvalidOperationException)
            {
            }
            window.Close();
        }
    }
}
