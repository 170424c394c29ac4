/*
 * Binds a temperature resource to its editing screen, wiring the import, import-edit, export and
 * plot commands to the ResourceViewModel base methods and listing the problem's temperature
 * resources.
 */
using System.Collections.Generic;
using BelviNia.Model.Resources;
using JalleTro;
using Telerik.Windows.Data;

namespace RalbeTro.Controls.Design {
	/// <summary>
	/// Temperature view model.
	/// </summary>
	public class TemperatureViewModel: ResourceViewModel<Temperature> {
        /// <summary>Constructor.</summary>
        /// <param name="temperature">Temperature.</param>
        public TemperatureViewModel(Temperature temperature) : base(temperature) {
            // ".*" lets the import dialog accept any file extension.
            ImportCommand = new RelayCommand(() => Import(Properties.Resources.TemperatureView_ImportTitle, ".*"), "Temp Import");
            ImportEditCommand = new RelayCommand(ImportEdit, "Temp ImportEdit");
            ExportCommand = new RelayCommand(() => Export(Properties.Resources.TemperatureView_ExportTitle), "Temp Export");
            // Plots in degrees C, passing false as the second argument where the solar view passes
            // true.
            PlotCommand = new RelayCommand(() => Plot(Properties.Resources.Unit_degrees_C, false), "Temp Plot");
        }

        /// <summary>All Temperature resources.</summary>
        /// <value>List of Temperature.</value>
        public override IList<Temperature> Resources => ControlsViewModel.Homer.Problem.TemperatureResources;

        /// <summary>Remove the current Temperature resource.</summary>
        protected override void Remove(string design) {
	        // The design argument is not used; removal goes through the design page under the
	        // "Temperature" key.
	        ControlsViewModel.DesignPage.DesignRemove("Temperature", null, null);
        }
    }
}
