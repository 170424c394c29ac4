/*
 * Code-behind for the converter editing view; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for ConverterComponentCreateView.xaml
    /// </summary>
    public partial class ConverterComponentCreateView : UserControl
    {
        public ConverterComponentCreateView()
        {
            InitializeComponent();
        }
    }
}
