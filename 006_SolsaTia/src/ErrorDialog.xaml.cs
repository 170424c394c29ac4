/*
 * Shows an error window whose text box holds either a given message or, for an exception, a text
 * report of shared diagnostic details followed by that exception.
 */
using System;
using System.Text;
using System.Windows;

namespace SolsaTia
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ErrorDialog : Window
    {
        public ErrorDialog(string message)
        {
            InitializeComponent();
            testMessage.Text = message;
        }

        public ErrorDialog(Exception ex) : this(ErrorReport(ex)) { }

        private static string ErrorReport(Exception ex)
        {
            var output = new StringBuilder();
            // The common details go in first so that the exception trace comes after them in one
            // report.
            MainWindowViewModel.TraceCommonInfo(output);
            MainWindowViewModel.TraceException(output, ex);

            return output.ToString();
        }

    }
}
