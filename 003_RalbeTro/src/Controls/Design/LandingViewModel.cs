/*
 * Shared base for landing pages that list one component type. It has no component of its own and
 * offers library items to pick from. Select and remove actions go to the design page, keyed by the
 * type name of T. Removal works either on the single component passed to RemoveCommand or on the
 * list that the last selection change stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RalbeTro.Properties;
using ObvoMex.Model;
using BelviNia.Model;
using BelviNia.Model.Components;
using JalleTro;
using BelviNia.Services;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Base class for components selection of the Landing page (PV, Generator, Converter, etc.)
    /// </summary>
    public abstract class LandingViewModel<T> : ComponentViewModel<T> where T : Component, new()
    {
        /// <summary>
        /// Passes null as the component, because a landing view shows library choices instead of
        /// one part.
        /// </summary>
        protected LandingViewModel() : base(null)
        {
            RemoveSelectionChangedCommand = new RelayCommand(new Action<object>(RemoveSelectionChanged), "LV Remove");
            RemoveCommand = new RelayCommand(new Action<object>(Remove), "LV Remove");
            SelectComponentCommand = new RelayCommand(new Action<object>(o => SelectComponent((T) o)), "LV Select");
        }

        public override string Name
        {
            get { return Resources.LandingView_Name; }
        }
        public override bool IsLandingView
        {
            get { return true; }
        }
        public override IObjectName GetItem()
        {
            // Null unless the selected entry is a library item of this type.
            return (SelectedViewModel as LibrarySelectionItemViewModel<T>)?.LibraryItem.Data;
        }
        protected void SelectDefaultItem()
        {
            // Selects the entry whose name equals the library default for T; with no default or no
            // matching entry, the selection becomes null.
            SelectedViewModel = SelectionViewModels.FirstOrDefault(x => x.Name == ObvoMex.Model.LibraryService.Instance.GetDefault<T>()?.Name);
        }
        public bool ShowProperties
        {
            get { return SelectedViewModel != null; }
        }

        protected override void OnReplaceComponent(T oldComponent, T newComponent)
        {
        }

        public ICommand SelectComponentCommand { get; set; }
        void SelectComponent (T parameter) {
            ControlsViewModel.DesignPage.ShowDesignCommand.Execute(
                new DesignSelection { Name = typeof (T).Name, Item = parameter });
        }

        void Remove (object parameter) {
            ControlsViewModel.DesignPage.DesignRemove(
                typeof (T).Name, (T) parameter, null);
        }

        public ICommand RemoveSelectionChangedCommand { get; set; }
        void RemoveSelectionChanged(object param)
        {
            // The parameter must be a list whose items are all T; Cast throws on any other item.
            SelectedComponents = new List<T> (System.Linq.Enumerable.Cast<T> ((System.Collections.IList) param));
        }
        public List<T> SelectedComponents { get; set; }
        protected override void Remove(string design)
        {
            // Does nothing until a selection change has stored components; the design argument is
            // ignored.
            if (SelectedComponents == null || SelectedComponents.Count == 0) return;

            foreach (var component in SelectedComponents)
                ControlsViewModel.DesignPage.DesignRemove(
                    typeof(T).Name, component, null);
        }

    }
}
