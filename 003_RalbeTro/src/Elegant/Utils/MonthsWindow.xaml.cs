namespace RalbeTro.Elegant.Utils
{
    public partial class MonthsWindow
    {
        /// <summary>
        /// Dialog that hosts the twelve-month editor. ShowEditor supplies its DataContext.
        /// </summary>
        public MonthsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK confirms the edits, so ShowEditor copies them back.
        /// </summary>
        private void Ok_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
