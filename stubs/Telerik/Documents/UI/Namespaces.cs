// Stands in for Telerik UI for WPF: namespaces that this project's code imports without using a type from them.
// Each holds one internal marker so that the namespace exists for those using directives.
namespace Telerik.Windows.Documents.UI.ContextMenu { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Spreadsheet.Model.DataValidation { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Export { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Common.Model { internal static class NamespaceMarker { } }
// Named by using-aliases of this project's code (Image, Document) that are never used; as namespaces they
// do not clash with System.Drawing.Image in files that import the document model.
namespace Telerik.Windows.Documents.Model.Image { internal static class NamespaceMarker { } }
namespace Telerik.Windows.Documents.Model.Document { internal static class NamespaceMarker { } }
