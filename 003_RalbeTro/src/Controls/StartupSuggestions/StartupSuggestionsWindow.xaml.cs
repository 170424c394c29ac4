using System.Windows;

namespace RalbeTro.Controls.StartupSuggestions
{
    /// <summary>
    /// Borderless window hosting the StartupSuggestionsView, whose own title bar moves and maximizes it; its
    /// DataContext is a StartupSuggestionsViewModel, which closes it.
    /// </summary>
    public partial class StartupSuggestionsWindow : Window
    {
        public StartupSuggestionsWindow()
        {
            InitializeComponent();
        }
    }
}
