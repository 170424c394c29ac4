using System.Windows;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Shows one helpful tip's popup title and text; a tip with no action, link or help keyword
    /// opens here.
    /// </summary>
    public partial class HelpfulTipWindow : Window
    {
        public HelpfulTipWindow()
        {
            InitializeComponent();
        }
    }
}
