// Stand-in for WkHtmlToXSharp.Win32NativeBundle (WkHtmlToXSharp.Win32, which unpacks the native
// Win32 wkhtmltox DLLs). This stand-in converts in managed code, so there is nothing to unpack.
namespace WkHtmlToXSharp
{
    public class Win32NativeBundle : INativeLibraryBundle
    {
        public bool SupportsCurrentPlatform => true;
    }
}
