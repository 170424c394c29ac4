// Stand-in for WkHtmlToXSharp.WkHtmlToXLibrariesManager (WkHtmlToXSharp): where the native library
// bundle is registered before converters are created.
using System.Collections.Generic;

namespace WkHtmlToXSharp
{
    public static class WkHtmlToXLibrariesManager
    {
        static readonly List<INativeLibraryBundle> _bundles = new List<INativeLibraryBundle>();

        public static IEnumerable<INativeLibraryBundle> Bundles => _bundles;

        public static void Register(INativeLibraryBundle bundle)
        {
            lock (_bundles)
            {
                _bundles.Add(bundle);
            }
        }
    }
}
