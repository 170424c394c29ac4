/*
 * Landing view model for custom resources. NeededResources lists the resources that the problem's
 * custom components depend on but that no existing custom resource yet provides.
 * AddResourceCommand creates one of them. AddResource builds a CustomResource from the clicked
 * ResourceDependency and names it uniquely among the existing custom resources. It adds the
 * resource through the design page, then writes the final name back onto the dependency so that
 * name, type and units match the new resource. It then raises change events for NeededResources
 * and ShowNeedCustoms, so the view recomputes the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObvoMex.Model;
using BelviNia.Model.Resources;
using BelviNia.Utils;
using JalleTro;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Design.CustomDesign
{
    internal class CustomResourceLandingViewModel : ResourceLandingViewModel<CustomResource>
    {
        public CustomResourceLandingViewModel(object obj)
        {
            AddResourceCommand = new RelayCommand(AddResource, "CRLVM Add Resource");
        }

        public ICommand AddResourceCommand { get; set; }

        private void AddResource(object obj)
        {
            // Command parameters that are not a ResourceDependency do nothing.
            if (obj is ResourceDependency dependency == false)
            {
                return;
            }

            // A blank or whitespace dependency name falls back to its resource type before it is
            // made unique.
            var name = string.IsNullOrWhiteSpace(dependency.Name) ? dependency.ResourceType : dependency.Name;
            name = name.GetUniqueName(ControlsViewModel.Homer.Problem.CustomResources.Select(x => x.Name));

            ControlsViewModel.DesignPage.AddDesign("CustomResource", new LibraryItem<CustomResource>
            {
                Data = new CustomResource
                {
                    Name = name,
                    ResourceType = dependency.ResourceType,
                    Units = dependency.Units
                }
            }, false);
            // Writing the final name back lets NeededResources match this dependency against the
            // new resource by name, type and units.
            dependency.Name = name;

            RaisePropertyChanged("NeededResources");
            RaisePropertyChanged("ShowNeedCustoms");
        }

        public override IList<CustomResource> Resources
        {
            get { return ControlsViewModel.Homer.Problem.CustomResources; }
        }

        protected override string Spot
        {
            get { return "custom-resource";}
        }

        public IEnumerable<ResourceDependency> NeededResources
        {
            get
            {
                var dependencies = new List<ResourceDependency>();
                foreach (var custom in ControlsViewModel.Homer.Problem.Customs)
                {
                    dependencies.AddRange(custom.ResourceDependencies);
                }

                // Dependencies are deduplicated on type, units and name joined together, so two
                // customs that need the same resource give one entry.
                var uniques = dependencies.Distinct(x => x.ResourceType + x.Units + x.Name).ToList();
                var removals = new List<ResourceDependency>();
                // A dependency is dropped when an existing custom resource matches it exactly on
                // type, units and name; whatever remains is still missing.
                foreach (var dep in uniques)
                {
                    foreach (var res in ControlsViewModel.Homer.Problem.CustomResources)
                    {
                        if (res.ResourceType == dep.ResourceType &&
                            res.Units == dep.Units &&
                            res.Name == dep.Name)
                        {
                            removals.Add(dep);
                        }
                    }
                }

                // Removal waits until the scan is done because uniques is being enumerated during
                // it.
                foreach (var item in removals)
                {
                    uniques.Remove(item);
                }

                return uniques;
            }
        }

        public bool ShowNeedCustoms
        {
            // True when NeededResources is empty, that is, when no dependency is left unmet.
            get { return NeededResources.IsEmpty(); }
        }
    }
}
