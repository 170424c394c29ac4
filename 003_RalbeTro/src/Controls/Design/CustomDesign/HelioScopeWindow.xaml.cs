using System.Windows;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Lógica de interacción para HelioScopeWindow.xaml
    /// </summary>
    public partial class HelioScopeWindow : Window
    {
        /// <summary>
        /// Dialog window; its DataContext is set by the caller.
        /// </summary>
        public HelioScopeWindow()
        {
            InitializeComponent();
        }
    }
}
