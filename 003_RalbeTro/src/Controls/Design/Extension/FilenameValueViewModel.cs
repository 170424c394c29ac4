/*
 * Lets the user pick an existing file for a filename parameter through an open-file dialog. The
 * chosen path is written into the FilenameValue passed as the command parameter.
 */
using System.IO;
using System.Windows.Input;
using BelviNia.Extensions;
using JalleTro;
using Microsoft.Win32;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension
{
    public class FilenameValueViewModel : ParameterViewModel
    {
        public FilenameValueViewModel(FilenameValue value)
        {
            ChooseCommand = new RelayCommand(o => Choose((FilenameValue)o), "EVM Browse");
            FilenameValue = value;
        }

        public FilenameValue FilenameValue { get; set; }
        public ICommand ChooseCommand { get; set; }

        void Choose(FilenameValue f)
        {
            var ofd = new OpenFileDialog
            {
                CheckFileExists = true
            };
            ofd.ShowDialog();

            // A cancelled dialog leaves no existing file name, so the value is kept. Otherwise the
            // path is stored and a change is raised so bindings refresh.
            if (File.Exists(ofd.FileName))
            {
                f.Value = ofd.FileName;
                RaisePropertyChanged("");
            }
        }
    }
}
