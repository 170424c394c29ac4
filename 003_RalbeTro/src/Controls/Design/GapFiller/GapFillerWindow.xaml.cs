using System.Windows;

namespace RalbeTro.Controls.Design.GapFiller
{
    /// <summary>
    /// Dialog around the gap filler (a GapFillerViewModel as DataContext): OK closes it with a true
    /// result, so the caller takes the filled series; Cancel or closing takes nothing.
    /// </summary>
    public partial class GapFillerWindow : Window
    {
        public GapFillerWindow()
        {
            InitializeComponent();
        }

        private void Ok_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
