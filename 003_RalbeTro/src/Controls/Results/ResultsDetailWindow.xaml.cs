/*
 * Code-behind for the results detail window: it loads the window's XAML and has a handler for the
 * window's Closing event.
 */
using System.ComponentModel;
using System.Windows;

namespace RalbeTro.Controls.Results
{
    public partial class ResultsDetailWindow : Window
    {
        public ResultsDetailWindow()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
