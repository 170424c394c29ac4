/*
 * Edits the parameter list of a MATLAB controller through a working copy. Add opens a modal
 * dialog, Delete removes one entry, and Confirm writes the list back and closes the window.
 * Closing without confirming leaves the controller's list untouched. The copy holds the same
 * Parameter objects, though, so edits to a parameter's own fields reach the controller at once;
 * only adding and removing waits for Confirm.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BelviNia.Extensions;
using BelviNia.Model.Components;
using JalleTro;

namespace RalbeTro.Controls.Design.SystemControl
{
	public class NameValueViewModel : DesignViewModel
	{
		private readonly MatlabController _controller;

		public NameValueViewModel(MatlabController controller)
		{
			_controller          = controller;
			ConfirmChangesCommand = new RelayCommand(o => ConfirmChanges(o as System.Windows.Window), "NV Confirm");
			DeleteParameterCommand =
				new RelayCommand(o => DeleteParameter(o as Parameter), "NV Delete");
			AddParameterCommand = new RelayCommand(AddParameter, "NV Add");
			// A null parameter list on the controller is treated as empty.
			Parameters          = new ObservableCollection<Parameter>(controller.Parameters ?? new List<Parameter>());
		}

		public ICommand ConfirmChangesCommand  { get; }
		public ICommand DeleteParameterCommand { get; }
		public ICommand AddParameterCommand { get; }

		private void AddParameter()
		{
			var viewmodel = new NameValueAddViewModel();
			var window    = new NameValueAddWindow()
			{
				Owner = System.Windows.Application.Current.MainWindow,
				DataContext = viewmodel
			};
			// The new parameter is added only when the dialog closes with a true result.
			if (window.ShowDialog() == true)
			{
				Parameters.Add(viewmodel.GetParameter());
			}
		}

		private void DeleteParameter(Parameter p)
		{
			if (p == null)
			{
				return;
			}

			Parameters.Remove(p);
		}

		private void ConfirmChanges(System.Windows.Window w)
		{
			// Stores a new list, so later edits to the collection do not reach the controller.
			_controller.Parameters = new List<Parameter>(Parameters);
			w?.Close();
		}

		public ObservableCollection<Parameter> Parameters { get; }
	}
}
