using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JalleTro;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Asks the year of an imported time series whose file names none, so that its dates (and its
    /// weekdays and holidays) can be placed.
    /// </summary>
    public class ImportQuestionsViewModel : ViewModelBase
    {
        private readonly int _suggested;
        private int _year;

        public ImportQuestionsViewModel(int year)
        {
            _year = year;
            _suggested = year;
        }

        /// <summary>
        /// The year of the data; starts at the suggested one.
        /// </summary>
        public int Year
        {
            get { return _year; }
            set { Set(ref _year, value); }
        }

        /// <summary>
        /// Years offered: fifty years either side of the suggested one.
        /// </summary>
        public IList<int> Years => Enumerable.Range(_suggested - 50, 101).ToList();


        /// <summary>
        /// Shows the question as a dialog and returns the year chosen; a dialog closed without OK
        /// keeps the suggested year.
        /// </summary>
        public static int Show(int year)
        {
            var viewModel = new ImportQuestionsViewModel(year);
            var window = new ImportQuestionsWindow {DataContext = viewModel};
            if (Application.Current?.MainWindow != null && Application.Current.MainWindow.IsLoaded)
            {
                window.Owner = Application.Current.MainWindow;
            }
            return window.ShowDialog() == true ? viewModel.Year : year;
        }
    }
}
