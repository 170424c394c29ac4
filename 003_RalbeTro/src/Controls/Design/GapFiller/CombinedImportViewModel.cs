/*
 * Imports a list of decimal values from a file. It first tries to read the file directly as a time
 * series. If that throws, it opens a modal gap-filling window over the same file and returns the
 * filled series. The parameterless Import asks for a path first and passes it to the path
 * overload, which records the name for Filename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using BelviNia.Model.TimeSeries.Import;

namespace RalbeTro.Controls.Design.GapFiller
{
    /// <summary>
    /// Attempt to exactly parse import data as a standard time series file first
    /// before going to the Gap Filler window.
    /// </summary>
    public class CombinedImportViewModel
    {
        private GapFillerViewModel _gapFillerViewModel;
        private string _filename;

        public CombinedImportViewModel()
        {
        }

        /// <summary>
        /// Returns null when the gap-filling window is closed without confirming, or when it ends
        /// with no data.
        /// </summary>
        public List<decimal> Import(string filename)
        {
            // The path is stored before any parsing, so Filename reports the last attempted path
            // whatever the outcome.
            _filename = filename;
            try
            {
                return TimeSeriesReader.ReadFile(filename);
            }
            catch(Exception)
            {
            }

            _gapFillerViewModel = new GapFillerViewModel(2007);
            _gapFillerViewModel.Import(filename);
            var dialog = new GapFillerWindow
            {
                DataContext = _gapFillerViewModel,
                Owner = Application.Current.MainWindow
            };
            if (dialog.ShowDialog() == true)
            {
                if (_gapFillerViewModel.HasData)
                {
                    return _gapFillerViewModel.GetFilledTimeSeries().ToList();
                }
            }
            return null;
        }

        public List<decimal> Import()
        {
            var dlg = new OpenFileDialog
            {
                Title = "Import PV Power",
                DefaultExt = ".*"
            };
            // Display OpenFileDialog by calling ShowDialog method 
            var result = dlg.ShowDialog();

            if (result != true) return null;

            return Import(dlg.FileName);
        }

        public string Filename => _filename;
    }
}
