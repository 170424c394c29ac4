/*
 * Code-behind and view models for building an electric load from equipment definitions.
 * LoadBuilderViewModel turns the first definition in the shared LoadBuilder into a synthetic load,
 * adds it to the problem's loads and asks the design page to show it. LoadEquipmentBaseViewModel
 * reads and writes the equipment base list to a file whose path is kept on that same LoadBuilder,
 * so Save reuses the path chosen by Open or SaveAs. The builder opens the equipment base window
 * modally.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.IO;
using JalleTro;
using BelviNia.Model.LoadBuilder;
using BelviNia.Model.LoadFancy;
using Microsoft.Win32;

namespace RalbeTro.Controls.Design.Load
{
    /// <summary>
    /// Interaction logic for LoadBuilderView.xaml
    /// </summary>
    public partial class LoadBuilderView : UserControl
    {
        public LoadBuilderView()
        {
            InitializeComponent();
        }
    }

    public class LoadBuilderViewModel : DesignViewModel
    {
        /// <summary>
        /// Leaves every command null; only the overload taking an argument creates them.
        /// </summary>
        public LoadBuilderViewModel()
        {
        }

        public LoadBuilderViewModel(object nop)
        {
            OpenEquipmentBaseCommand = new RelayCommand(p => OpenEquipmentBase(), "LB Open");
            GenerateLoadProfileCommand = new RelayCommand(p => GenerateLoadProfile(), "LB Generate");
            ClearCommand = new RelayCommand(p => Clear(), "LB Clear");
        }

        /// <summary>
        /// Read on each access, so it follows whatever problem Homer currently holds.
        /// </summary>
        public LoadBuilderModel LoadBuilder => Homer.Problem.LoadBuilder;

        public ICommand OpenEquipmentBaseCommand { get; private set; }

        private void OpenEquipmentBase()
        {
            var dlg = new LoadEquipmentBaseWindow(){Owner = Application.Current.MainWindow};
            dlg.ShowDialog();
        }

        public ICommand GenerateLoadProfileCommand { get; private set; }

        /// <summary>
        /// Works only on Definitions[0]: its day profile, connected load and name become the new
        /// load, while step length and year come from the simulation settings. The load is added
        /// before the definition is cleared, and the design page is then asked to add it under its
        /// backward-compatible name.
        /// </summary>
        private void GenerateLoadProfile()
        {
            var electric = new Electric(new Synthetic(LoadBuilder.Definitions[0].GenerateDayProfile(),
                Homer.Problem.SimulationParameters.SystemControl.TimestepInMinutes,
                Homer.Problem.SimulationParameters.SystemControl.Year,
                LoadBuilder.Definitions[0].TotalConnectedLoad)) {Name = LoadBuilder.Definitions[0].Name};

            Homer.Problem.LoadFancy.Add(electric);
            LoadBuilder.Definitions[0].Clear();
            ControlsViewModel.DesignPage.AddDesignCommand.Execute(electric.BackwardCompatibleName());
        }

        public ICommand ClearCommand { get; private set; }

        /// <summary>
        /// Profile generation calls Clear on the definition, whereas this empties just its Items
        /// list.
        /// </summary>
        private void Clear()
        {
            LoadBuilder.Definitions[0].Items.Clear();
        }
    }

    /// <summary>
    /// Interaction logic for LoadEquipmentBaseView.xaml
    /// </summary>
    public partial class LoadEquipmentBaseView : UserControl
    {
        public LoadEquipmentBaseView()
        {
            InitializeComponent();
        }
    }

    class LoadEquipmentBaseViewModel : DesignViewModel
    {
        public LoadEquipmentBaseViewModel()
        {
            OpenCommand = new RelayCommand(p => Open(), "LEB Open");
            SaveCommand = new RelayCommand(p => Save(), "LEB Save");
            SaveAsCommand = new RelayCommand(p => SaveAs(), "LEB SaveAs");
        }

        public ICommand OpenCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand SaveAsCommand { get; private set; }

        public LoadBuilderModel LoadBuilder => Homer.Problem.LoadBuilder;

        /// <summary>
        /// BasePath is set before reading, so it names the chosen file even when DoRead reports an
        /// error.
        /// </summary>
        private void Open()
        {
            var dlg = new OpenFileDialog()
            {
                Filter = "All Files (*.*)|*.*",
                FilterIndex = 0
            };
            if ((bool) dlg.ShowDialog())
            {
                LoadBuilder.BasePath = dlg.FileName;
                DoRead(LoadBuilder.BasePath);
            }
        }

        /// <summary>
        /// With no path yet, this hands off to SaveAs so the user picks one.
        /// </summary>
        private void Save()
        {
            if (LoadBuilder.BasePath == null)
            {
                SaveAs();
                return;
            }
            DoWrite(LoadBuilder.BasePath);
        }

        private void SaveAs()
        {
            var dlg = new SaveFileDialog()
            {
                Filter = "All Files (*.*)|*.*",
                FilterIndex = 0
            };
            // A cancelled dialog leaves both BasePath and the file untouched.
            if ((bool)dlg.ShowDialog())
            {
                LoadBuilder.BasePath = dlg.FileName;
                DoWrite(LoadBuilder.BasePath);
            }
        }

        private void DoWrite(string path)
        {
            // File.Create overwrites any existing file, and I/O exceptions are not caught in this
            // method.
            using (var outFile = File.Create(path))
            using (var sw = new StreamWriter(outFile))
            {
                var text = LoadBuilderModel.WriteItems(LoadBuilder.BaseItems);
                sw.Write(text);
            }
        }

        private void DoRead(string path)
        {
            try
            {
                using (var inFile = File.OpenRead(path))
                {
                    var items = LoadBuilderModel.ReadItems(new StreamReader(inFile).ReadToEnd());
                    // The list is replaced by a new collection rather than refilled.
                    LoadBuilder.BaseItems = new ObservableCollection<LoadItemModel>(items);
                }
            }
            catch (Exception ex)
            {
                // Any read or parse failure is shown as a warning naming the path. The existing
                // items are kept, because the assignment above never runs.
                MessageBox.Show(path + ": " + ex.Message, Properties.Resources.LoadEquipmentBaseViewModel_DoRead_Error, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }

    /// <summary>
    /// Interaction logic for LoadEquipmentBaseWindow.xaml
    /// </summary>
    public partial class LoadEquipmentBaseWindow : Window
    {
        public LoadEquipmentBaseWindow()
        {
            InitializeComponent();
        }
    }
}
