/*
 * Final page of the PV import wizard: it passes the data step's series summary to the view and, on
 * Finish, turns the imported series into project components. Finish adds a Custom component from
 * the library item named after the source tool and gives it a unique name and abbreviation. It
 * then adds a Custom Resource of type PV Power in kW under the same name, fills that resource with
 * the imported values as time-series data, and opens the Custom design page on the new component.
 */
using System.Linq;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Wizard;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;
using BelviNia.Utils;

namespace RalbeTro.Controls.PvWizards.Step
{
    public class PvCompleteStepViewModel : WizardStepViewModel, IFinishStep
    {
        private readonly PvDataStepViewModel _data;
        private readonly PvWizardViewModel.PvWizardType _wizard;

        public PvCompleteStepViewModel(PvWizardViewModel.PvWizardType wizard, PvDataStepViewModel data)
        {
            _data = data;
            _wizard = wizard;
            
        }

        public void Finish()
        {
            // This label is both the name of the library item to look up and the base for the new
            // names.
            var name1 = _wizard == PvWizardViewModel.PvWizardType.HelioScope ? "HelioScope" : "PVsyst";
            ControlsViewModel.DesignPage.ShowOrAddDesignCommand.Execute("CustomLanding");
            var lib = LibraryService.Instance.GetItems<Custom>().FirstOrDefault(x => x.Name == name1);

            // The name must differ from every Custom and Custom Resource name, because the
            // resource is later found by this name and the component's first dependency is set to
            // it.
            var name = BelviNia.Utils.StringExtensions.GetUniqueName(name1, ControlsViewModel.Homer.Problem.Customs.Select(x => x.Name).Concat(ControlsViewModel.Homer.Problem.CustomResources.Select(x => x.Name)));
            var abbrev = BelviNia.Utils.StringExtensions.GetUniqueName(name1, ControlsViewModel.Homer.Problem.Customs.Select(x => x.Abbreviation));
            var design = ControlsViewModel.DesignPage.AddDesign("Custom", lib, false) as MultiDesignViewModel;
            // The last entry of Designs is taken as the component just added.
            var c = design.Designs[design.Designs.Count - 1].GetItem() as Custom;

            c.Name = name;
            c.Abbreviation = abbrev;
            c.ResourceDependencies[0].Name = name;
            
            ControlsViewModel.DesignPage.ShowOrAddDesignCommand.Execute("CustomResourceLanding");
            ControlsViewModel.DesignPage.AddDesign("CustomResource", new LibraryItem<CustomResource>()
            {
	            Data = new CustomResource()
	            {
		            Name = name,
		            Units = "kW",
                    ResourceType = "PV Power"
	            }
            }, false);

            var customResource = ControlsViewModel.Homer.Problem.CustomResources.FirstOrDefault(x => x.Name == name);
            customResource.IsTimeSeriesData = true;
            customResource.TimeSeriesData = new System.Collections.ObjectModel.ObservableCollection<decimal>(_data.PvPower.Values);

            ControlsViewModel.DesignPage.ShowDesignCommand.Execute(
                new DesignSelection() { Name = "Custom", Item = new ObjectName() { Name = name } });
        }

        /// <summary>
        /// Minimal IObjectName that carries just the new component's name into ShowDesignCommand.
        /// </summary>
        private class ObjectName : IObjectName
        {
            public string Name { get; set; }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }

        public ITimeSeries PvPower => _data.PvPower;

        public string PvPowerName => _data.PvPowerName;

        public string PvTotalEnergy => _data.PvTotalEnergy;

        public bool HasNegativeValues => _data.HasNegativeValues;

        public override bool ReadyForNext => true;

        public bool HelioScope => _wizard == PvWizardViewModel.PvWizardType.HelioScope;

        public bool PvSyst => _wizard == PvWizardViewModel.PvWizardType.PvSyst;
    }
}
