/*
 * Window code-behind for problem comparison; its constructor only loads the XAML layout.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.ProblemComparer
{
    public partial class ProblemComparerWindow : Window
    {
        public ProblemComparerWindow()
        {
            InitializeComponent();
        }
    }
}
