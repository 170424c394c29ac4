/*
 * Splits a parameter list into tabs by each parameter's Tab value, with one ExtensionViewModel per
 * tab. A null or whitespace Tab puts the parameter in the tab named by the empty string. For
 * example, tabs "A", blank and "A" give two tabs, with two parameters under "A" and one under the
 * empty name. Within a tab, parameters keep their input order.
 */
using RalbeTro.Controls.Design.Extension;
using System.Collections.Generic;
using BelviNia;
using BelviNia.Extensions;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.SystemControl
{
    using Extension = BelviNia.Extensions.Extension;
    public class ExtensionTabViewModel : ProjectViewModel
    {
        public Extension Extension { get; private set; }
        public List<TabViewModel> Tabs { get; } = new List<TabViewModel>();

        public ExtensionTabViewModel(List<Parameter> extension, bool inLibraryView)
        {
            var groupedParameters = new Dictionary<string, List<Parameter>>();

            foreach (var parameter in extension)
            {
                var tab = "";
                if (!string.IsNullOrWhiteSpace(parameter.Tab))
                    tab = parameter.Tab;
                if (!groupedParameters.ContainsKey(tab))
                    groupedParameters.Add(tab, new List<Parameter>());
                groupedParameters[tab].Add(parameter);
            }

            foreach (var tab in groupedParameters.Keys)
            {
                Tabs.Add(
                    new TabViewModel
                    {
                        Name = tab,
                        ViewModel = new ExtensionViewModel(groupedParameters[tab], inLibraryView)
                    }
                );
            }
        }
    }
}
