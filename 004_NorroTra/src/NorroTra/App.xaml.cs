/*
 * Startup handler that turns off WPF's option keeping TextBox display synchronized with its Text
 * property.
 */
using System.Windows;

namespace NorroTra
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;
        }
    }
}
