using System.Windows;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Interaction logic for OnlineResourcesWindow.xaml
    /// </summary>
    public partial class OnlineResourcesWindow : Window
    {
        public OnlineResourcesWindow()
        {
            // The window only loads its markup; its content and bindings come from the XAML.
            InitializeComponent();
        }

    }//OnlineResourcesWindow


}//NameSpace
