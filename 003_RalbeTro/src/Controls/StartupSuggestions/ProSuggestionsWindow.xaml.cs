using System.Windows;

namespace RalbeTro.Controls.StartupSuggestions
{
    /// <summary>
    /// Borderless window hosting the ProSuggestionsView, whose own title bar moves and maximizes it; its
    /// DataContext is a StartupSuggestionsViewModel, which closes it.
    /// </summary>
    public partial class ProSuggestionsWindow : Window
    {
        public ProSuggestionsWindow()
        {
            InitializeComponent();
        }
    }
}
