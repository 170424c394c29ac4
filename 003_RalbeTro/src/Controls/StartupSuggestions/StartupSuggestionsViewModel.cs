/*
 * Runs the startup suggestions window. Each button command first closes the window, sending the
 * show-again choice through the command passed in from the main window, and then starts a tour or
 * a setup wizard, or loads a sample file. Sample files are listed on a worker thread from a folder
 * chosen by the active module, and are ordered by FileItem's comparison. FileItem holds a sample's
 * display and sort data, while FileHistory keeps only its data fields. SuggestionsWindow must be
 * set before any closing command runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JalleTro;
using BelviNia.Model;
using Newtonsoft.Json;

namespace RalbeTro.Controls.StartupSuggestions
{
    public class StartupSuggestionsViewModel : ViewModelBase
    {
        /// <summary>
        /// mwvmCommand receives both the show-again choice as a string and, for a sample, the file
        /// path. Loading starts here, so the list fills in after construction.
        /// </summary>
        public StartupSuggestionsViewModel(ICommand mwvmCommand)
        {
            TakeATourCommand = new RelayCommand(TakeATour, "SuggestionsTakeTour");
            SeeSampleFilesCommand = new RelayCommand(ToggleSampleFiles, "SuggestionsSampleFiles");
            CloseCommand = new RelayCommand(Close, "SuggestionsClose");
            SetupAssistantCommand = new RelayCommand(SetupAssistant, "SuggestionsWizard");
            LoadCommand = new RelayCommand(LoadSampleFile, "Load sample file");
            MwvmCommand = mwvmCommand;

            LoadSampleFiles();
        }

        /// <summary>
        /// Only a FileItem parameter does anything. Closing first means the main command gets the
        /// show-again choice before the path of the file to open.
        /// </summary>
        private void LoadSampleFile(object obj)
        {
            if (!(obj is FileItem fi)) return;
            Close();
            MwvmCommand.Execute(fi?.Name);
        }

        private void TakeATour()
        {
            Close();
            GlobalCommands.TakeTourCommand.Execute(null);
        }

        /// <summary>
        /// ShowSamples is a plain auto-property, so the change has to be raised here for the view
        /// to update.
        /// </summary>
        private void ToggleSampleFiles()
        {
            this.ShowSamples = !this.ShowSamples;
            RaisePropertyChanged(nameof(this.ShowSamples));
        }

        public ICommand SetupAssistantCommand { get; }
        public ICommand TakeATourCommand { get; }
        public ICommand SeeSampleFilesCommand { get; }
        public ICommand CloseCommand { get; }
        public ICommand MwvmCommand { get; }
        public ICommand LoadCommand { get; }

        public bool DontShowAgain { get; set; }
        public bool ShowSamples { get; private set; }
        public System.Windows.Window SuggestionsWindow { get; set; }

        public string ImageSource { get; set; }

        public List<FileItem> SampleFiles { get; private set; }

        public void LoadSampleFiles()
        {
            // The list is built on a worker thread after this returns, then replaced and a change
            // notification is raised so the view picks it up.
            SampleFiles = new List<FileItem>();
            Task.Run(() =>
            {
                // PeakShaving is checked before FrontOfTheMeter, so when both flags are set the
                // grid sample folder wins.
                var folderName = StaticHomerBase.ModuleManager.PeakShaving ? "Samples-Grid" :
                    StaticHomerBase.ModuleManager.FrontOfTheMeter ? "Samples-Front" : "Samples";
                var path1 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folderName);

                // Falls back to a fixed install folder for the same module when the folder beside
                // the executable is missing.
                if (!Directory.Exists(path1))
                {
                    path1 = StaticHomerBase.ModuleManager.PeakShaving
                        ? "C:\\Program Files\\Example Vendor\\HOMER Grid\\Samples-Grid"
                        : StaticHomerBase.ModuleManager.FrontOfTheMeter ? "C:\\Program Files\\Example Vendor\\HOMER Front\\Samples-Front" : "C:\\Program Files\\Example Vendor\\SolviVel x64\\Samples";
                }

                // If neither folder exists, SampleFiles stays the empty list set above and no
                // change is raised.
                if (!Directory.Exists(path1)) return;

                var files = Directory.EnumerateFiles(path1).Select(f => new FileItem(f)).ToList();
                // Uses FileItem.CompareTo. Every sample has the same LastAccessed, so this orders
                // them by full path.
                files.Sort();
                SampleFiles = files;
                RaisePropertyChanged(nameof(SampleFiles));
            });
        }

        private void SetupAssistant()
        {
            Close();
            if (StaticHomerBase.ModuleManager.PeakShaving)
                GlobalCommands.PeakShavingWizard.Execute(null);
            else
                GlobalCommands.Wizard.Execute(null);
        }
        /// <summary>
        /// Reports the show-again choice before closing. SuggestionsWindow must already be assigned
        /// or this throws.
        /// </summary>
        private void Close()
        {
            MwvmCommand.Execute(DontShowAgain ? "DontShowAgain" : "DoShowAgain");
            SuggestionsWindow.Close();
        }
    }

    /// <summary>
    ///     Item that represents a sample file for the startup suggestions list.
    ///     Includes Name and LastAccessed for sorting.  Header and Folder for display.
    /// </summary>
    public class FileItem : IComparable<FileItem>
    {
        /// <inheritdoc />
        public FileItem(string filename)
        {
            // Header drops the folder and extension, so C:\S\house.dat gives house. Folder and
            // Name both keep the full path.
            Header = Path.GetFileNameWithoutExtension(filename);
            Folder = filename;
            ImageSource = StaticHomerBase.ModuleManager.PeakShaving ? "pack://application:,,,/Images/PeakShave.ico" : "pack://application:,,,/Images/Pro.ico";
            Name = filename;
            LastAccessed = DateTime.MinValue;
            Sample = true;
        }

        public string Header { get; set; }
        public string Folder { get; set; }
        public string ImageSource { get; set; }
        public string Name { get; set; }
        public DateTime LastAccessed { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Notes { get; set; }
        public bool Sample { get; set; }
        public int Count { get; set; }

        /// <inheritdoc />
        public int CompareTo(FileItem other)
        {
            // The arguments are swapped so that later LastAccessed values come first. Equal times
            // fall back to ordinal, case-sensitive name order, in which "B" precedes "a".
            var ordinal = other.LastAccessed.CompareTo(LastAccessed);
            if (ordinal == 0)
                return string.Compare(Name, other.Name, StringComparison.Ordinal);
            return ordinal;
        }
    }

    /// <summary>
    /// Copies only the data fields of a FileItem, leaving out Header, Folder, ImageSource and
    /// Sample.
    /// </summary>
    public class FileHistory
    {
        public FileHistory()
        {
        }

        public FileHistory(FileItem item)
        {
            Name = item.Name;
            LastAccessed = item.LastAccessed;
            Count = item.Count;
            Title = item.Title;
            Author = item.Author;
            Notes = item.Notes;
        }

        public string Name { get; set; }
        public DateTime LastAccessed { get; set; }
        public int Count { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Notes { get; set; }
    }
}
