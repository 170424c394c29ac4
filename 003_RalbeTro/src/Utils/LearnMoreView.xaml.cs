/*
 * Shows help content for the file named by Filename; clicking a hyperlink opens the application's
 * compiled help file at the keyword-index entry named by the decoded link URL, and import failures
 * are traced rather than shown.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders;
using Telerik.Windows.Documents.Model;
using Control = System.Windows.Controls.Control;
using UserControl = System.Windows.Controls.UserControl;

namespace RalbeTro.Utils
{
  /// <summary>
  /// Interaction logic for LearnMoreView.xaml
  /// </summary>
  public partial class LearnMoreView
  {
    private string _baseDir = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Help", "LearnMore");
    private readonly string _helpfile = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Help", "HOMER.chm");

    public LearnMoreView()
    {
      InitializeComponent();
    }

    public static readonly DependencyProperty FilenameProperty =
      DependencyProperty.Register("Filename", typeof(string), typeof(LearnMoreView), new PropertyMetadata(null));

    public string Filename
    {
      get { return (string) GetValue(FilenameProperty); }
      set { SetValue(FilenameProperty, value); }
    }

    void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
    }

    private void LearnMoreTextBox_OnHyperlinkClicked(object sender, HyperlinkClickedEventArgs e)
    {
      // UrlDecode turns escapes such as %20 back into spaces before the text is used as the index
      // keyword.
      var url = System.Web.HttpUtility.UrlDecode(e.URL);
      System.Windows.Forms.Help.ShowHelp(null, _helpfile, System.Windows.Forms.HelpNavigator.KeywordIndex, url);
      e.Handled = true;
    }

    private void HtmlDataProvider_ImportException(object sender, DataProviderImportExceptionEventArgs e)
    {
      // Import errors are only traced, and the message includes Filename so the failing file can
      // be found.
      System.Diagnostics.Trace.TraceError("HTML import exception for '" + Filename + "' :" + e.Exception.Message);
    }
  }
}
