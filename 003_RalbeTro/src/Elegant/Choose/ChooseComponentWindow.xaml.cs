/*
 * Code-behind for the chooser dialog window; its constructor only loads the XAML.
 */
using System.Windows;

namespace RalbeTro.Elegant.Choose
{
    public partial class ChooseComponentWindow : Window
    {
        public ChooseComponentWindow()
        {
            InitializeComponent();
        }
    }
}
