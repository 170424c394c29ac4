/*
 * Pairs a tab's name with the parameter editor shown on that tab.
 */
using RalbeTro.Controls.Design.Extension;

namespace RalbeTro.Controls.Design.SystemControl
{
    public class TabViewModel
    {
        public string Name { get; set; }
        public ExtensionViewModel ViewModel { get; set; }
    }
}
