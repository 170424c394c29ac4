/*
 * Code-behind for a results view that derives from ResultsCommonView; it only loads its XAML
 * content.
 */
using RalbeTro.Controls.Results;

namespace RalbeTro.Elegant.Results
{
    /// <summary>
    /// Interaction logic for ResultsView.xaml
    /// </summary>
    public partial class ResultsView : ResultsCommonView
    {
        #region Construction

        public ResultsView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
