/*
 * A library screen binds to this: a tree of groups and one selected item, exposed as a model, a
 * create view model and name data. It also carries read-only, rename, delete and copy flags, and
 * commands to add, delete, copy, import libraries and time series, edit typical loads, and leave.
 */
using System.Collections.Generic;
using System.Windows.Input;
using BelviNia.Model;

namespace RalbeTro.Controls.Library
{
	public interface ILibraryViewModel
	{
		IList<TreeGroup> Tree { get; }

		ModelBase SelectedItem { get; set; }

		Components.ComponentCreateViewModel SelectedItemViewModel { get; }

		IObjectName SelectedItemData { get; }

		bool IsSelectedItemReadOnly { get; }
		bool CanRenameSelectedItem { get; }
		bool CanDeleteSelectedItem { get; }
		bool CanCopySelectedItem { get; }
		ICommand AddNewItemCommand { get; }
		ICommand DeleteSelectedItemCommand { get; }
		ICommand CopySelectedItemCommand { get; }

		ICommand ImportLibraryCommand { get; }
		ICommand ManageLibrariesCommand { get; }

		ICommand ImportResourceTimeSeriesCommand { get; }
		ICommand ImportLoadTimeSeriesCommand { get; }
		ICommand EditTypicalLoadCommand { get; }

		ICommand LeaveLibraryCommand { get; }
	}
}
