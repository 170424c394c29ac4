using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Extensions;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// A dispatch strategy written in MATLAB: the engine runs the MATLAB code (Filename) from
    /// WorkingDirectory through the MATLAB engine libraries found in LibrarySearchPath, passing
    /// the name and value Parameters.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Matlab Controller")]
    public class MatlabController : Controller, IExtensionLibrary
    {
        private string _matlabLibrary;
        private string _librarySearchPath;
        private bool _advancedLibraryPath;
        private string _workingDirectory;
        private List<Parameter> _parameters;
        private ObservableCollection<ExtensionLibrary> _extensions;

        public MatlabController()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            Parameters = Parameters ?? new List<Parameter>();
        }

        [DataMember]
        public string Filename
        {
            get => _matlabLibrary;
            set => Set(ref _matlabLibrary, value);
        }

        /// <summary>
        /// The MATLAB bin folder that holds libmx.dll and libeng.dll.
        /// </summary>
        [DataMember]
        public string LibrarySearchPath
        {
            get => _librarySearchPath;
            set => Set(ref _librarySearchPath, value);
        }

        /// <summary>
        /// Set when LibrarySearchPath was typed in rather than picked from the installs found.
        /// </summary>
        [DataMember]
        public bool AdvancedLibraryPath
        {
            get => _advancedLibraryPath;
            set => Set(ref _advancedLibraryPath, value);
        }

        [DataMember]
        public string WorkingDirectory
        {
            get => _workingDirectory;
            set => Set(ref _workingDirectory, value);
        }

        [DataMember]
        public List<Parameter> Parameters
        {
            get => _parameters;
            set => Set(ref _parameters, value);
        }

        [DataMember]
        public ObservableCollection<ExtensionLibrary> Extensions
        {
            get => _extensions;
            set => Set(ref _extensions, value);
        }
    }
}
