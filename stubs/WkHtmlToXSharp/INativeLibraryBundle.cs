// Stand-in for WkHtmlToXSharp.INativeLibraryBundle (WkHtmlToXSharp): a set of native wkhtmltox
// libraries that WkHtmlToXLibrariesManager registers before the first conversion.
namespace WkHtmlToXSharp
{
    public interface INativeLibraryBundle
    {
        /// <summary>True when the bundle's libraries can be used on this machine.</summary>
        bool SupportsCurrentPlatform { get; }
    }
}
