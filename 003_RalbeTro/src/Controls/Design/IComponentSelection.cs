/*
 * Members a component selection view model exposes: a picker command, a catalog flag, a
 * landing-view flag, and selectable view models.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace RalbeTro.Controls.Design
{
	public interface IComponentSelection
	{
		ICommand LaunchPickerCommand { get; }
		bool SelectionUsesCatalog { get; }
		bool IsLandingView { get; set; }
		IList<SelectionViewModel> SelectionViewModels { get; }
		SelectionViewModel SelectedViewModel { get; set; }
	}

	/// <summary>
	/// Same names as FuelOptionSource but in another order, so SystemLibrary is 1 here and 2 there;
	/// map by name.
	/// </summary>
	public enum SelectionSource { Model, SystemLibrary, UserLibrary }
}
