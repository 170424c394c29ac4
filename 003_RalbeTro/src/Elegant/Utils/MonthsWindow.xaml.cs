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
    }
}
