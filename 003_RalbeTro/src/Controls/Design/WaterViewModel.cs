/*
 * Binds a water resource to its editing screen, wiring the import, import-edit, export and plot
 * commands to the ResourceViewModel base methods and listing the problem's water resources.
 */
using System.Collections.Generic;
using BelviNia.Model.Resources;
using JalleTro;
using Telerik.Windows.Data;
using RalbeTro.Controls.Location;

namespace RalbeTro.Controls.Design {
	/// <summary>
	/// Water view model.
	/// </summary>
	public class WaterViewModel: ResourceViewModel<Water> {
        /// <summary>Constructor.</summary>
        /// <param name="water">Water.</param>
        public WaterViewModel(Water water) : base(water) {
            // ".*" lets the import dialog accept any file extension.
            ImportCommand = new RelayCommand(() => Import(Properties.Resources.WaterView_ImportTitle, ".*"), "Water Import");
            ImportEditCommand = new RelayCommand(ImportEdit, "Water ImportEdit");
            ExportCommand = new RelayCommand(() => Export(Properties.Resources.WaterView_ExportTitle), "Water Export");
            // Plots in litres per second, passing false as the second argument as the temperature
            // view does.
            PlotCommand = new RelayCommand(() => Plot(Properties.Resources.Unit_L_s, false), "Water Plot");
        }
        /// <summary>All Water resources.</summary>
        /// <value>List of Water.</value>
        public override IList<Water> Resources =>  ControlsViewModel.Homer.Problem.WaterResources;

        /// <summary>Remove the current Water resource.</summary>
        protected override void Remove(string design) {
            // The design argument is not used; removal goes through the design page under the
            // "Water" key.
            ControlsViewModel.DesignPage.DesignRemove("Water", null, null);
        }
    }
}
