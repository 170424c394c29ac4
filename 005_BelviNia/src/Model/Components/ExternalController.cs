/*
 * Holds the settings of a dispatch strategy that is loaded from an extension library: the library
 * file, where to search for it, whether that search path is shown, the parameter list, and the
 * extension libraries. Both the constructor and data contract deserialization run the same hook,
 * so Parameters is non-null whichever way the object was made.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using BelviNia.Extensions;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// A dispatch strategy the engine loads from an extension library (Filename), given its
    /// parameters.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "External Controller")]
    public class ExternalController : Controller, IExtensionLibrary
    {
        /// <summary>
        /// Backs Filename, despite its name.
        /// </summary>
        private string _extensionDll;
        private string _librarySearchPath;
        private bool _showLibrarySearchPath;
        private List<Parameter> _parameters;
        private ObservableCollection<ExtensionLibrary> _extensions;

        public ExternalController()
        {
            // Data contract deserialization skips constructors, so the hook is called here too.
            // The default StreamingContext argument lets it be called with no arguments.
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // Files saved without parameters give an empty list rather than null.
            Parameters = Parameters ?? new List<Parameter>();
        }

        [DataMember]
        public List<Parameter> Parameters
        {
            get => _parameters;
            set => Set(ref _parameters, value);
        }

        [DataMember]
        public string Filename
        {
            get => _extensionDll;
            set => Set(ref _extensionDll, value);
        }

        [DataMember]
        public string LibrarySearchPath
        {
            get => _librarySearchPath;
            set => Set(ref _librarySearchPath, value);
        }

        [DataMember]
        public bool ShowLibrarySearchPath
        {
            get => _showLibrarySearchPath;
            set => Set(ref _showLibrarySearchPath, value);
        }

        /// <summary>
        /// Nothing here fills Extensions, so it stays null until it is assigned or read from a
        /// file.
        /// </summary>
        [DataMember]
        public ObservableCollection<ExtensionLibrary> Extensions
        {
            get => _extensions;
            set => Set(ref _extensions, value);
        }
    }
}
