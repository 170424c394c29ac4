/*
 * User control for problem comparison results; whenever its diff grid finishes loading data, every
 * group is expanded so all rows show.
 */
using RalbeTro.Properties;
using System;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.ProblemComparer
{
    public partial class ProblemComparerView : UserControl
    {
        public ProblemComparerView()
        {
            InitializeComponent();
        }

        private void DiffsGridView_OnDataLoaded(object sender, EventArgs e)
        {
            GridView.ExpandAllGroups();
        }
    }
}
