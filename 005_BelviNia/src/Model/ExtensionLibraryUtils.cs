using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelviNia.Model
{
    /// <summary>
    /// Finding the file an extension library object runs.
    /// </summary>
    public static class ExtensionLibraryUtils
    {
        /// <summary>
        /// The stored library to use: the first one that names a file and has an id. Null when
        /// there is none.
        /// </summary>
        public static ExtensionLibrary Select(IEnumerable<ExtensionLibrary> extensions)
        {
            return extensions?.FirstOrDefault(x => x != null && x.Id != Guid.Empty && !string.IsNullOrWhiteSpace(x.Name));
        }

        /// <summary>
        /// The path of the library file without the component library: Filename itself when it is
        /// a full path, otherwise the first existing file of that name in the library search path
        /// or the program folder. When none exists, Filename is returned unchanged, so the engine
        /// reports the missing file.
        /// </summary>
        public static string OldLibraryPathResolver(IExtensionLibrary library)
        {
            var filename = library?.Filename;
            if (string.IsNullOrWhiteSpace(filename))
            {
                return filename;
            }

            try
            {
                if (Path.IsPathRooted(filename))
                {
                    return filename;
                }

                var folders = new[] { library.LibrarySearchPath, AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory };
                foreach (var folder in folders.Where(f => !string.IsNullOrWhiteSpace(f)))
                {
                    var candidate = Path.Combine(folder, filename);
                    if (File.Exists(candidate))
                    {
                        return Path.GetFullPath(candidate);
                    }
                }
            }
            catch (ArgumentException)
            {
                // A file name with characters a path cannot hold is passed on as it is.
            }

            return filename;
        }
    }
}
