// Stands in for Telerik UI for WPF (commercial, not served here): namespaces the project's code imports
// without using a type from them. Each holds one internal marker so that the namespace exists.
namespace Telerik.Windows.Data
{
    internal static class NamespaceMarker { }
}

namespace Telerik.Windows.Media.Imaging
{
    internal static class NamespaceMarker { }
}

namespace Telerik.Windows.Controls.Charting
{
    internal static class NamespaceMarker { }
}

namespace Telerik.Windows.Controls.Chart
{
    internal static class NamespaceMarker { }
}

namespace Telerik.Windows.Controls.DataVisualization
{
    internal static class NamespaceMarker { }
}

namespace Telerik.Windows.Controls.Input
{
    internal static class NamespaceMarker { }
}
