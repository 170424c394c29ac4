/*
 * User control code-behind whose constructor does nothing beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Incentives
{
    public partial class MacrsView : UserControl
    {
        public MacrsView()
        {
            InitializeComponent();
        }
    }
}
