/*
 * Supplies the view model and code-behind for the hydrokinetic resource panel: the view model
 * exposes the problem's hydrokinetic resource list and wires import, edit, export and plot
 * commands to base-class helpers.
 */
using ObvoMex.Model;
using BelviNia;
using BelviNia.Model.Resources;
using JalleTro;
using Telerik.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
    public class HydrokineticResourceViewModel : ResourceViewModel<HydrokineticResource>
    {
        public HydrokineticResourceViewModel(HydrokineticResource hydrokinetic) : base(hydrokinetic)
        {
            // Each command pairs its action with a short label, and the import accepts any file
            // extension.
            ImportCommand = new JalleTro.RelayCommand(() =>
            {
                Import(Properties.Resources.HydrokineticResourceView_ImportTitle, ".*");
            }, "HK Import");
            ImportEditCommand = new JalleTro.RelayCommand(ImportEdit, "HK ImportEdit");
            ExportCommand = new JalleTro.RelayCommand(() =>
            {
                Export(Properties.Resources.HydrokineticResourceView_ExportTitle);
            }, "HK Export");
            PlotCommand = new JalleTro.RelayCommand(() =>
            {
                // Plots the series with meters per second as the unit label.
                Plot(Properties.Resources.Unit_m_s, false);
            }, "HK Plot");
        }

        /// <summary>
        /// Resolved from the shared problem on each access.
        /// </summary>
        public override IList<HydrokineticResource> Resources => ControlsViewModel.Homer.Problem.HydrokineticResources;

        protected override void Remove(string design)
        {
            // The design argument is not used, and removal is requested by the type name alone.
            ControlsViewModel.DesignPage.DesignRemove("HydrokineticResource", null, null);
        }

    }//HydrokineticResourceViewModel

    /// <summary>
    /// Interaction logic for HydrokineticResourceView.xaml
    /// </summary>
    public partial class HydrokineticResourceView : UserControl
    {
        public HydrokineticResourceView()
        {
            InitializeComponent();
        }

    }//HydrokinetceResourceView
}//NameSpace
