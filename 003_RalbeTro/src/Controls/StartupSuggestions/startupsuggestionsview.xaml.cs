/*
 * Gives the startup suggestions view a draggable title area. A left double click toggles the
 * hosting window between maximized and normal. A press on a normal window starts a drag, while a
 * press on a maximized one sets _restoreOnMove. With that flag set, the next move with the button
 * held restores the window under the cursor and drags it. A mouse up, or a move without the button
 * pressed, clears the flag so a later plain move does nothing.
 */
using System.Windows.Input;
using RalbeTro.Utils;

namespace RalbeTro.Controls.StartupSuggestions
{
    /// <summary>
    ///     Interaction logic for StartupSuggestionsView.xaml
    /// </summary>
    public partial class StartupSuggestionsView
    {
        private bool _restoreOnMove;

        public StartupSuggestionsView()
        {
            InitializeComponent();
        }

        private void NC_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Make a double click maximize window

            var window = this.FindParent<System.Windows.Window>();
            if (window == null) return;

            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed) return;

            if (e.ClickCount == 2)
            {
                window.WindowState = window.WindowState == System.Windows.WindowState.Normal
                    ? System.Windows.WindowState.Maximized
                    : System.Windows.WindowState.Normal;
                return;
            }

            if (window.WindowState == System.Windows.WindowState.Normal)
                window.DragMove();
            else
                _restoreOnMove = true;
        }

        private void NC_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _restoreOnMove = false;
        }

        private void NC_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // restore on move if window is maximized

            var window = this.FindParent<System.Windows.Window>();
            if (window == null) return;

            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                _restoreOnMove = false;
                return;
            }

            if (_restoreOnMove)
            {
                _restoreOnMove = false;
                var mousePos = e.GetPosition(this);
                // Places the restored window so the cursor keeps its relative position. X 300 on a
                // 600-wide view with a 400-wide restore size gives Left = 300 - 0.5 × 400 = 100.
                window.Left = mousePos.X - mousePos.X / ActualWidth * window.RestoreBounds.Width;
                window.Top = 0;
                window.WindowState = System.Windows.WindowState.Normal;
                window.DragMove();
            }
        }
    }
}
