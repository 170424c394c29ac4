/*
 * Keeps a WebBrowser's Source in step with a bound string. Setting the attached BindableSource
 * value runs the change callback, which turns the string into a Uri and assigns it to Source. No
 * code here writes the browser's address back to the property.
 */
namespace RalbeTro.Utils
{


    using System.Windows;  
    using System.Windows.Controls;  
  
    /// <summary>  
    /// This class allows you to do a one way bind on the WebBrowser control  
    /// </summary>  
    public static class WebBrowserUtility
    {
        public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(default(string), BindableSourcePropertyChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // On any other kind of element, the value is stored but has no effect.
            if (o is WebBrowser browser)
            {
                string newValue = e.NewValue as string;
                // A null or empty string clears Source. Any other string must be an absolute URI,
                // since new Uri throws UriFormatException on a relative or malformed one.
                browser.Source = !string.IsNullOrEmpty(newValue) ? new System.Uri(newValue) : null;
            }
        }
    }
}
