/*
 * Code-behind for the results view, which derives from ResultsCommonView and only loads its XAML.
 */
using JalleTro;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Interaction logic for ResultsView.xaml
    /// </summary>
    public partial class ResultsView : ResultsCommonView
    {
        public ResultsView()
        {
            InitializeComponent();
        }
    }
}
