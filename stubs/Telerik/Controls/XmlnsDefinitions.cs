// Stands in for Telerik UI for WPF (commercial, not served here): maps the Telerik XAML namespace to the
// CLR namespaces of the controls side of this stand-in (the documents side adds its own lines).
using System.Windows.Markup;

[assembly: XmlnsPrefix("http://schemas.telerik.com/2008/xaml/presentation", "telerik")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.ChartView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.Legend")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.Map")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.TreeView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.DragDrop")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.DragDrop.Behaviors")]
