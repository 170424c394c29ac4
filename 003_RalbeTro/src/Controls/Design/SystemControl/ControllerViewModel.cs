/*
 * Adapts a Controller component for the design screens. The constructor subscribes to component
 * changes and builds the parameter editor for external controllers, plus the cost table, the
 * capability rows and the commands. For MATLAB controllers, MatlabChoices scans the registry once
 * for folders that hold matching engine libraries. Picking one raises PropertyChanged, and
 * OnPropertyChanged copies the choice into LibrarySearchPath. The typed accessors return null for
 * other controller kinds, so views can test which kind they hold.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using RalbeTro.Controls.Design.Extension;
using RalbeTro.Controls.Design.Optimization;
using BelviNia.Extensions;
using BelviNia.Model.Components;
using BelviNia.Utils;
using JalleTro;

namespace RalbeTro.Controls.Design.SystemControl
{
    internal class ControllerViewModel : ComponentViewModel<Controller>
	{
		public ControllerViewModel(Controller component) : base(component)
		{
			// Any change on the component is re-announced with an empty property name, which WPF
			// bindings treat as every property changing.
			Component.PropertyChanged += OnComponentPropertyChanged;
			Controller = component;
			if (Controller is ExternalController)
			{
				var controller = (ExternalController)Controller;
				// One parameter with a non-blank Tab is enough to switch to the tabbed editor;
				// otherwise all parameters go into a single flat editor.
				if (controller.Parameters.Any(p => !string.IsNullOrWhiteSpace(p.Tab)))
				{
					ViewModel = new ExtensionTabViewModel(controller.Parameters, false);
				}
				else
				{
					ViewModel = new ExtensionViewModel(controller.Parameters, false);
				}
			}
			CostTableViewModel = new CostTableViewModel(Controller, Controller.OptimizationVariable);
			foreach (ComponentCapability c in Controller.Capabilities.Components)
			{
				Capabilities.Add(new CapabilitiesViewModel(c));
			}
			// This handler is attached after the constructor has set everything up, so setup does
			// not trigger it.
			PropertyChanged += OnPropertyChanged;

			PickWorkingDirectoryCommand = new RelayCommand(PickWorkingDirectory, "Matlab controller pick working directory");
			ShowMatlabVariablesCommand = new RelayCommand(ShowMatlabVariables, "Matlab Variables Editor");
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "SelectedMatlabChoice" && MatlabController != null)
			{
				MatlabController.LibrarySearchPath = SelectedMatlabChoice;
			}
		}

		private void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			RaisePropertyChanged("");
		}

		public Controller                      Controller  { get; }
		public IList<CapabilitiesViewModel>    Capabilities { get; } = new List<CapabilitiesViewModel>();
		public InternalController              InternalController  => Controller as InternalController;
		public ExternalController              ExternalController  => Controller as ExternalController;
		public MatlabController                MatlabController    => Controller as MatlabController;
		public PeakShavingController           PeakShavingController  => Controller as PeakShavingController;
		public OptimalController               OptimalController => Controller as OptimalController;
		public ProjectViewModel                ViewModel   { get; }
		public CostTableViewModel              CostTableViewModel   { get; }

		protected override void OnReplaceComponent(Controller oldComponent, Controller newComponent)
		{
			// The controller inside the problem is swapped too, so the problem never keeps the
			// replaced instance.
			ControlsViewModel.Brinotia.Problem.Remove(oldComponent);
			ControlsViewModel.Brinotia.Problem.Add(newComponent);
		}

		//External controller 
		public bool ShowLibrarySearchPath => ExternalController.ShowLibrarySearchPath;

		public ICommand ShowMatlabVariablesCommand { get; set; }

		private void ShowMatlabVariables()
		{
			// Other controller kinds have no variables to edit.
			if (MatlabController == null)
			{
				return;
			}

			// The dialog is modal, and the controller's parameter list changes only when the user
			// confirms in it.
			var window = new NameValueWindow()
			{
				Owner = System.Windows.Application.Current.MainWindow,
				DataContext = new NameValueViewModel(MatlabController)
			};
			window.ShowDialog();
		}

		public List<string> MatlabChoices
		{
			get
			{
				// Built on the first read and cached; for a non-MATLAB controller it stays null.
				if (_matlabChoices == null && MatlabController != null)
				{
					_matlabChoices = GetMatlabChoices();
				}

				return _matlabChoices;
			}
		}

		public string SelectedMatlabChoice
		{
			get => _selectedMatlabChoice;
			set => Set(ref _selectedMatlabChoice, value);
		}

		/// <summary>
		/// Also sets the selection. The backing field is written directly, so this does not raise
		/// PropertyChanged and does not go through OnPropertyChanged.
		/// </summary>
		private List<string> GetMatlabChoices()
		{
			var parent = Registry.LocalMachine.OpenSubKey("SOFTWARE")?.OpenSubKey("MathWorks");
			if (parent == null)
			{
				return new List<string>();
			}

			// Every vendor subkey is searched recursively, and Distinct drops paths that several
			// keys point to.
			var list = parent.GetSubKeyNames().SelectMany(f => GetStrings(parent.OpenSubKey(f))).Distinct().ToList();

			var current = MatlabController.LibrarySearchPath;
			// If the current path is valid it is stored in its normalized form. When it is missing
			// from the scanned list, AdvancedLibraryPath is turned on instead of selecting a
			// choice. If no path is valid and nothing was found, the path stays as it was and
			// nothing is selected.
			if (ConfirmMatlabInstallPath(ref current))
			{
				MatlabController.LibrarySearchPath = current;
				var match = list.FirstOrDefault(t => t == MatlabController.LibrarySearchPath);
				if (match != null)
				{
					_selectedMatlabChoice = match;
				}
				else
				{
					MatlabController.AdvancedLibraryPath = true;
				}
			}
			else if (list.IsEmpty() == false)
			{
				MatlabController.LibrarySearchPath = list[0];
				_selectedMatlabChoice = list[0];
			}

			return list;
		}

		/// <summary>
		/// Searches depth-first. Values that are not strings become null and fail the check.
		/// </summary>
		List<string> GetStrings(RegistryKey key)
		{
			var result = new List<string>();
			foreach (string n in key.GetSubKeyNames())
			{
				result.AddRange(GetStrings(key.OpenSubKey(n)));
			}
			foreach (string v in key.GetValueNames())
			{
				var s = key.GetValue(v) as string;
				if (ConfirmMatlabInstallPath(ref s))
				{
					result.Add(s);
				}
			}

			return result;
		}

		/// <summary>
		/// On success, s ends up as the library folder. For example, an existing folder D becomes
		/// D\bin\win64 in a 64-bit process. The test is a substring check, so a path that already
		/// contains the subfolder anywhere is kept as it is. The ref argument may be changed even
		/// when the method then returns false.
		/// </summary>
		private bool ConfirmMatlabInstallPath(ref string s)
		{
			if (s == null)
			{
				return false;
			}

			if (!Directory.Exists(s))
			{
				return false;
			}

			if (!s.Contains(MatlabLibrarySubfolder))
			{
				s = Path.Combine(s, MatlabLibrarySubfolder);
			}

			if (!Directory.Exists(s))
			{
				return false;
			}

			// Both libraries must exist and pass BinaryType.ExeMatchesCurrent.
			if (!File.Exists(Path.Combine(s, "libmx.dll")) ||
			    !File.Exists(Path.Combine(s, "libeng.dll")) ||
			    !BinaryType.ExeMatchesCurrent(Path.Combine(s, "libmx.dll")) ||
			    !BinaryType.ExeMatchesCurrent(Path.Combine(s, "libeng.dll")))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gives bin\win64 in a 64-bit process and bin\win32 otherwise.
		/// </summary>
		private string MatlabLibrarySubfolder => @"bin\win" + (Environment.Is64BitProcess ? "64" : "32");

		public ICommand PickWorkingDirectoryCommand { get; set; }


		private void PickWorkingDirectory()
		{
			var dialog = new System.Windows.Forms.FolderBrowserDialog();
			// On cancel, WorkingDirectory keeps its current value.
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			// Requires the controller to be a MatlabController; any other kind makes this property
			// null.
			MatlabController.WorkingDirectory = dialog.SelectedPath;
		}

		protected override string Spot => "controller";

		private List<string> _matlabChoices;
		private string _selectedMatlabChoice;
	}
}
