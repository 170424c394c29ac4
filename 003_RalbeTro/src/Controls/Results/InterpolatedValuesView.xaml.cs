using System.Windows;

namespace RalbeTro.Controls.Results
{
    /// <summary>
    /// Shows an InterpolatedValuesViewModel: the sensitivity values of a point picked on the
    /// optimal system type plot, and each system type's interpolated metric there.
    /// </summary>
    public partial class InterpolatedValuesView : Window
    {
        public InterpolatedValuesView()
        {
            InitializeComponent();
        }
    }
}
