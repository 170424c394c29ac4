/*
 * Hosts the optimization variables editor window and sets its width from the view model's initial
 * width once the window has loaded.
 */
using System.Windows;

namespace RalbeTro.Controls.Design.Variables {
    public partial class OptimizationVariablesEditorWindow : Window {
        public OptimizationVariablesEditorWindow() {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs args) {
            this.Width = ((OptimizationVariablesEditorViewModel)DataContext).InitialWindowWidth;
        }
    }
}
