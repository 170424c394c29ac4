using System.Collections.Generic;
using System.Windows.Input;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Base of the landing pages of resources that a model can hold several of: lists them, opens
    /// one on its page and removes the selected ones.
    /// </summary>
    public abstract class ResourceLandingViewModel<T> : DesignViewModel where T : class, IObjectName
    {
        protected ResourceLandingViewModel()
        {
            SelectResourceCommand = new RelayCommand(o => SelectResource(o as T), "RLV Select");
            RemoveSelectionChangedCommand = new RelayCommand(o => SelectedResources = o as System.Collections.IList, "RLV Remove selection");
        }

        public override string Name => RalbeTro.Properties.Resources.LandingView_Name;

        /// <summary>
        /// The model's resources of this kind.
        /// </summary>
        public abstract IList<T> Resources { get; }

        /// <summary>
        /// Identifies the page for the ad content, as on the component pages.
        /// </summary>
        protected virtual string Spot => "";

        /// <summary>
        /// Opens the resource given as parameter on its page.
        /// </summary>
        public ICommand SelectResourceCommand { get; }

        /// <summary>
        /// Takes the list's selected items, which Remove removes.
        /// </summary>
        public ICommand RemoveSelectionChangedCommand { get; }

        private System.Collections.IList SelectedResources { get; set; }

        private void SelectResource(T resource)
        {
            if (resource == null) return;
            ControlsViewModel.DesignPage?.ShowDesignCommand.Execute(new DesignSelection {Name = typeof(T).Name, Item = resource});
        }

        protected override void Remove(string design)
        {
            if (SelectedResources == null) return;
            foreach (var resource in new List<object>(System.Linq.Enumerable.Cast<object>(SelectedResources)))
            {
                ControlsViewModel.DesignPage.DesignRemove(typeof(T).Name, (T)resource);
            }
            RaisePropertyChanged(nameof(Resources));
        }
    }
}
