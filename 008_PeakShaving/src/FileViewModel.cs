/*
 * Runs the file menu and the recent-files list. New, save, load, save-as and compare are passed
 * straight to delegates supplied by the owner, so this class holds no document state. The recent
 * list is stored as a JSON array of FileHistory in the Files application setting, read fresh on
 * every access and rewritten after each change. Files returns either that list or the sample files
 * found on disk, depending on a flag set by the Recent and Samples commands. FileItem sorts newest
 * first, and Update keeps only the 15 newest entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using Newtonsoft.Json;
using PeakShaving.Properties;

namespace PeakShaving
{
    public class FileViewModel : JalleTro.ViewModelBase
    {
        private readonly Action _clear;

        private readonly Action<string> _load;
        private readonly Action _save;

        private readonly Action<string> _saveAs;

        private readonly Action _compare;
        /// <summary>
        /// Chooses what Files returns. It starts false, so the recent list is shown until Samples
        /// is run.
        /// </summary>
        private bool _showSamples;

        public FileViewModel(Action<string> load, Action clear, Action save, Action<string> saveAs, Action compare)
        {
            _load = load;
            _clear = clear;
            _save = save;
            _saveAs = saveAs;
            _compare = compare;
            NewCommand = new JalleTro.RelayCommand(New, "MW New");
            SaveCommand = new JalleTro.RelayCommand(Save, "MW Save");
            // The `as` cast turns a parameter that is not a FileItem into null, and Load then
            // passes a null name on to the load delegate.
            LoadCommand = new JalleTro.RelayCommand(fn => Load(fn as FileItem), "MW Load");
            SaveAsCommand = new JalleTro.RelayCommand(SaveAs, "MW SaveAs");
            RecentCommand = new JalleTro.RelayCommand(Recent, "MW Recent");
            SamplesCommand = new JalleTro.RelayCommand(Samples, "MW Samples");
            PropertiesCommand = new JalleTro.RelayCommand(Properties, "MW Properties");
            CompareFileCommand = new JalleTro.RelayCommand(CompareFile, "MW Compare");
            RemoveShortcutCommand = new JalleTro.RelayCommand(fn => RemoveShortcut(fn as FileItem), "MW Shortcut");
        }

        #region Properties

        /// <summary>
        /// Nothing is cached: each get reads the settings or the disk again, so raising
        /// PropertyChanged("Files") is what makes bound lists refresh.
        /// </summary>
        public IEnumerable<FileItem> Files
        {
            get
            {
                if (_showSamples) return ReadSamples();
                return ReadFiles();
            }
        }

        #endregion

        #region Commands

        public ICommand NewCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand SaveAsCommand { get; set; }

        public ICommand LoadCommand { get; set; }

        public ICommand RecentCommand { get; set; }

        public ICommand SamplesCommand { get; set; }

        public ICommand PropertiesCommand { get; set; }

        public ICommand CompareFileCommand { get; set; }

        public ICommand RemoveShortcutCommand { get; set; }

        private void New()
        {
            _clear();
        }

        private void Save()
        {
            _save();
        }

        private void SaveAs()
        {
            var sfd = new SaveFileDialog {Title = "Save BRINOTIA Grid File", Filter = "Grid File (*.hgrid)|*.hgrid", DefaultExt = ".hgrid"};
            // ShowDialog returns a nullable bool. Cancel or close gives false or null, and the
            // save-as delegate is then not called.
            if (sfd.ShowDialog() != true) return;
            _saveAs(sfd.FileName);
        }

        private void Load(FileItem item)
        {
            _load(item?.Name);
        }

        private void CompareFile()
        {
            _compare();
        }

        private void Properties(object parameter)
        {
            var p = new PropertiesView
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            p.ShowDialog();
            // Runs after the modal dialog closes, however it was closed, so the static copies
            // always match the current settings.
            SyncProperties();
        }

        /// <summary>
        /// Copies eight settings into static properties of StaticBrinotiaBase, where other code
        /// reads them. It must run again after any of those settings change.
        /// </summary>
        private void SyncProperties()
        {
            BelviNia.Model.StaticBrinotiaBase.UseAppData = Settings.Default.UseAppData;
            BelviNia.Model.StaticBrinotiaBase.EngineWD = Settings.Default.EngineWD;
            BelviNia.Model.StaticBrinotiaBase.Precision = Settings.Default.Precision;
            BelviNia.Model.StaticBrinotiaBase.RoundStyle = Settings.Default.RoundStyle;
            BelviNia.Model.StaticBrinotiaBase.PreserveArtifacts = Settings.Default.PreserveArtifacts;
            BelviNia.Model.StaticBrinotiaBase.OverallListSize = Settings.Default.OverallListSize;
            BelviNia.Model.StaticBrinotiaBase.DownloadAds = Settings.Default.DownloadAds;
            BelviNia.Model.StaticBrinotiaBase.Email = Settings.Default.Email;
        }

        private void Recent()
        {
            _showSamples = false;
            RaisePropertyChanged("Files");
        }

        private void Samples()
        {
            _showSamples = true;
            RaisePropertyChanged("Files");
        }

        /// <summary>
        /// Records that a file was opened or saved. A match is found by exact, case-sensitive path,
        /// and only the first match is updated: its Count goes up by one, its time is set to now
        /// and its metadata is replaced. An unmatched path is added with Count 0 and the current
        /// time. Sorting then puts this entry first. For example, 15 stored entries plus one new
        /// file make 16, and the oldest is dropped.
        /// </summary>
        public void Update(string filename, string title, string author, string notes)
        {
            var files =  ReadFiles();
            var file = files.FirstOrDefault(x => x.Name == filename);
            if (file == null)
            {
                files.Add(new FileItem(filename, title, author, notes));
            }
            else
            {
                file.Count++;
                file.LastAccessed = DateTime.Now;
                file.Title = title;
                file.Author = author;
                file.Notes = notes;
            }
            files.Sort();
            // Write first n records
            var x = files.Take(15).ToList();
            // Writing this list is what drops entries past the fifteenth for good, because the
            // settings string is replaced outright.
            WriteFiles(x);
            RaisePropertyChanged("Files");
        }

        /// <summary>
        /// Falls back to a fixed install folder if no sample folder sits beside the executable, and
        /// returns an empty list if neither exists. Every file in the folder becomes a sample item,
        /// whatever its extension. All of them carry DateTime.MinValue, so the sort orders them by
        /// path alone.
        /// </summary>
        private List<FileItem> ReadSamples()
        {
            var files = new List<FileItem>();

            // First, check if Sample files are next to the exe
            var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Samples-Grid");
            if (!Directory.Exists(root))
            {
                root = @"C:\Program Files\BRINOTIA Energy\BRINOTIA Grid\Samples-Grid";
            }
            if (!Directory.Exists(root)) return files;
            files.AddRange(Directory.EnumerateFiles(root).Select(f => new FileItem(f)));
            files.Sort();
            return files;
        }

        /// <summary>
        /// Sample entries are never stored, so they are ignored. Only the first entry with the same
        /// Name and Folder is removed, and nothing is written when no entry matches.
        /// </summary>
        private void RemoveShortcut(FileItem file)
        {
            if (file == null) return;
            if (file.Sample) return;
            var files = ReadFiles();
            FileItem delete = null;
            foreach (var f in files)
            {
                if (f.Name != file.Name) continue;
                if (f.Folder != file.Folder) continue;
                delete = f;
                break;
            }

            if (delete == null) return;
            files.Remove(delete);
            WriteFiles(files);
            RaisePropertyChanged("Files");
        }

        private List<FileItem> ReadFiles()
        {
            var list = new List<FileItem>();
            // An empty or whitespace setting means no history, so it returns an empty list without
            // calling the JSON parser.
            if (string.IsNullOrWhiteSpace(Settings.Default.Files)) return list;
            try
            {
                var x = JsonConvert.DeserializeObject<List<FileHistory>>(Settings.Default.Files);
                list.AddRange(x.Select(f => new FileItem(f)));
            }
            catch (Exception e)
            {
                // Any failure, including JSON that parses to null and makes Select throw, is
                // traced and yields an empty list rather than a partial one.
                System.Diagnostics.Trace.WriteLine(e);
                // ignore
            }
            list.Sort();
            return list;
        }

        private void WriteFiles(List<FileItem> fileItems)
        {
            // Converting to FileHistory keeps only the persisted fields. Header, Folder,
            // ImageSource and Sample are rebuilt from Name when the list is read back.
            var list = fileItems.Select(x => new FileHistory(x)).ToList();
            Settings.Default.Files = JsonConvert.SerializeObject(list);
            // Saves the settings at once, so the change survives even if the application does not
            // shut down normally.
            Settings.Default.Save();
        }

        #endregion
    }

    /// <summary>
    /// A display entry for one file. All three constructors set Name and Folder to the same full
    /// path and Header to its file name without extension. Only the path-only constructor marks the
    /// item as a sample, with time DateTime.MinValue.
    /// </summary>
    public class FileItem : IComparable<FileItem>
    {
        public FileItem(string filename)
        {
            Header = Path.GetFileNameWithoutExtension(filename);
            Folder = filename;
            ImageSource = "Images/PeakShave.ico";
            Name = filename;
            LastAccessed = DateTime.MinValue;
            Sample = true;
        }

        public FileItem(string filename, string title, string author, string notes)
        {
            Header = Path.GetFileNameWithoutExtension(filename);
            Folder = filename;
            ImageSource = "Images/PeakShave.ico";
            Name = filename;
            LastAccessed = DateTime.Now;
            Title = title;
            Author = author;
            Notes = notes;
        }

        public FileItem(FileHistory file)
        {
            Header = Path.GetFileNameWithoutExtension(file.Name);
            Folder = file.Name;
            ImageSource = "Images/PeakShave.ico";
            Name = file.Name;
            LastAccessed = file.LastAccessed;
            Title = file.Title;
            Author = file.Author;
            Notes = file.Notes;
            Count = file.Count;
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

        public int CompareTo(FileItem other)
        {
            // The comparison is reversed to put the newest first. If this item was accessed at
            // 10:00 and the other at 11:00, the result is positive and this item sorts after the
            // other. Equal times fall back to an ordinal comparison of paths.
            var diff = other.LastAccessed.CompareTo(LastAccessed);
            if (diff == 0)
                return string.Compare(Name, other.Name, StringComparison.Ordinal);
            return diff;
        }
    }

    /// <summary>
    /// The shape stored as JSON in settings. The parameterless constructor lets JsonConvert create
    /// instances when it reads the list back.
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
