/*
 * Code-behind for the results summary view; the constructor only loads the XAML, where the view's
 * content and bindings are defined.
 */
using BelviNia.Model;
using SelnoVel;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab
{
    /// <summary>
    /// Interaction logic for ResultsSummaryView.xaml
    /// </summary>
    public partial class ResultsSummaryView : UserControl
    {
        public ResultsSummaryView()
        {
            this.InitializeComponent();
        }
    }
}
