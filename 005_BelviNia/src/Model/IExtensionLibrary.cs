using System.Collections.ObjectModel;

namespace BelviNia.Model
{
    /// <summary>
    /// A model object that runs code from a library file: an external or MATLAB controller or
    /// custom component. Filename is the library (or MATLAB code) file, LibrarySearchPath a folder
    /// searched for what that file needs, and Extensions the copies of the file kept in the
    /// component library, told apart by Id.
    /// </summary>
    public interface IExtensionLibrary
    {
        string Filename { get; set; }

        string LibrarySearchPath { get; set; }

        ObservableCollection<ExtensionLibrary> Extensions { get; set; }
    }
}
