/*
 * Wraps a Custom component for editing. It builds commands that open modal dialogs for the
 * maintenance schedule, the dedicated converter and Matlab resource units. It exposes Custom cast
 * to each of its subtypes, adds an extension parameter view model for external customs and one
 * optimization view model. Any component property change re-raises PropertyChanged with an empty
 * name so every binding refreshes. OnReplaceComponent moves that subscription, and membership in
 * the shared problem, from the old component to the new one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using RalbeTro.Controls.Design.Extension;
using RalbeTro.Controls.Design.Optimization;
using RalbeTro.Controls.Design.SystemControl;
using BelviNia.Model.Components;
using BelviNia.Model.Resources;
using JalleTro;
using ExternalCustom = BelviNia.Model.Components.ExternalCustom;
using DedicatedConverterViewModel = RalbeTro.Controls.Library.Components.Storage.StorageDedicatedConverterViewModel;

namespace RalbeTro.Controls.Design.CustomDesign
{
	public class CustomViewModel : ComponentViewModel<Custom>
	{
		private readonly ResourceDependency _emptyResourceDependency = new ResourceDependency();

		public IList<OptimizationViewModel> OptimizationViewModels { get; } = new List<OptimizationViewModel>();

		public CustomViewModel(Custom component) : base(component)
		{
			RemoveResourceDependencyCommand = new RelayCommand(RemoveResourceDependency, "CVM remove rd");
			AddResourceDependencyCommand = new RelayCommand(AddResourceDependency, "CVM add rd");
			MaintenanceScheduleCommand = new RelayCommand(MaintenanceSchedule, "SVM Maintenance Schedule");
			DcWindowCommand = new RelayCommand(DcWindow, "Battery DC Window");
			// OnReplaceComponent later detaches this handler from the old component and attaches
			// it to the replacement.
			Component.PropertyChanged += OnComponentPropertyChanged;
			Custom = component;
			if (Custom is ExternalCustom external)
			{
				// One parameter with a non-blank Tab is enough to pick the tabbed layout.
				// Non-external customs leave ViewModel null.
				if (external.Parameters.Any(p => !string.IsNullOrWhiteSpace(p.Tab)))
				{
					ViewModel = new ExtensionTabViewModel(external.Parameters, false);
				}
				else
				{
					ViewModel = new ExtensionViewModel(external.Parameters, false);
				}
			}
			OptimizationViewModels.Add(new OptimizationViewModel(Custom, Custom.OptimizationVariable, true));
			// Each property change on the custom refreshes the converter's abbreviation and the
			// two texts built from its name.
			Custom.PropertyChanged += (sender, args) => ChangeDcName();
		}

		public ICommand RemoveResourceDependencyCommand { get; set; }

		public ICommand AddResourceDependencyCommand { get; set; }

		public Custom Custom { get; private set; }
		/// <summary>
		/// Each cast yields null when Custom is a different subtype, so bindings for other subtypes
		/// see null.
		/// </summary>
		public InternalCustom InternalCustom => Custom as InternalCustom;
		public ExternalCustom ExternalCustom => Custom as ExternalCustom;
		public MatlabCustom MatlabCustom => Custom as MatlabCustom;
		public PvPowerCustom PvPowerCustom => Custom as PvPowerCustom;

		public bool Matlab => MatlabCustom != null;

		/// <summary>
		/// Re-read from the shared problem's custom resources on every get.
		/// </summary>
		public IEnumerable<string> ResourceNames => ControlsViewModel.Brinotia.Problem.CustomResources.Select(x => x.Name);

		public ICommand MaintenanceScheduleCommand { get; set; }

		private void MaintenanceSchedule()
		{
			var viewModel = new MaintenanceViewModel(Custom);
			var window = new MaintenanceScheduleWindow { Owner = Application.Current.MainWindow, DataContext = viewModel };
			window.ShowDialog();
		}


		/// <summary>
		/// Returns every defined value of Custom.Icons.
		/// </summary>
		public Custom.Icons[] IconList => (Custom.Icons[])System.Enum.GetValues(typeof(Custom.Icons));

		public ICommand DcWindowCommand { get; set; }

		private void DcWindow()
		{
			var viewModel = new DedicatedConverterViewModel(Component.DedicatedConverter);
			var window = new DedicatedConverterWindow
			{
				DataContext = viewModel,
				Owner = Application.Current.MainWindow
			};
			// The dialog result is not checked; edits go through the view model.
			window.ShowDialog();
		}

		private void ChangeDcName()
		{
			Component.DedicatedConverter?.ChangeNameAbbreviation();
			RaisePropertyChanged(nameof(DcCheckBoxText));
			RaisePropertyChanged(nameof(DcButtonText));
		}

		public string DcCheckBoxText
		{
			// With no dedicated converter the null name concatenates as empty, giving "Model "
			// here and "..." below.
			get { return "Model " + Component.DedicatedConverter?.Name; }
		}

		public string DcButtonText
		{
			get { return Component.DedicatedConverter?.Name + "..."; }
		}

		/// <summary>
		/// The old component is unhooked and removed from the problem before the new one is
		/// assigned, hooked and added. This keeps the problem holding only the current component.
		/// </summary>
		protected override void OnReplaceComponent(Custom oldComponent, Custom newComponent)
		{
			oldComponent.PropertyChanged -= OnComponentPropertyChanged;
			ControlsViewModel.Brinotia.Problem.Remove(oldComponent);
			Custom = newComponent;
			newComponent.PropertyChanged += OnComponentPropertyChanged;
			ControlsViewModel.Brinotia.Problem.Add(newComponent);
		}

		private void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// An empty property name tells WPF bindings that every property may have changed.
			RaisePropertyChanged(string.Empty);
		}

		public ProjectViewModel ViewModel { get; }

		protected override string Spot => "custom";


		/// <summary>
		/// False when Custom is not an ExternalCustom.
		/// </summary>
		public bool ShowLibrarySearchPath => ExternalCustom?.ShowLibrarySearchPath ?? false;

		private void RemoveResourceDependency(object obj)
		{
			// The command parameter is the dependency to remove.
			Custom.ResourceDependencies.Remove(obj as ResourceDependency);
		}

		private void AddResourceDependency()
		{
			var window = new MatlabResourceUnitsWindow { Owner = Application.Current.MainWindow };
			window.ShowDialog();
			// Only an explicit false result skips the add. Otherwise the new dependency gets the
			// dialog's units and the fixed "Matlab" resource type.
			if (window.DialogResult == false)
				return;
			Custom.ResourceDependencies.Add(new ResourceDependency()
			{
				ResourceType = "Matlab",
				Units = window.Units
			});
		}
	}
}
