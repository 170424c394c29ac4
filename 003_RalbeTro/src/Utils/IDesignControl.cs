/*
 * A design screen works through this: commands to show, add or remove designs, plus methods to
 * choose, add or remove a design by name, list its items, and reach the helpful tips.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using RalbeTro.Controls.Design;
using BelviNia.Model;

namespace RalbeTro.Utils
{
	public interface IDesignControl
	{
		ICommand ShowOrAddDesignCommand { get; }
		ICommand ShowDesignCommand { get; }
		ICommand AddDesignCommand { get; }
		ICommand RemoveDesignCommand { get; }

		void ChooseDesign(string design);

		DesignViewModel SelectedDesignViewModel { get; }
		void DesignRemove(string name, IObjectName obj, DesignViewModel designViewModel = null);
		IEnumerable<object> DesignGetCollection(string name);
		ObservableCollection<HelpfulTipItem> HelpfulTips { get; }
		HelpfulTipViewModel HelpfulTipViewModel { get; }
		/// <summary>
		/// Item defaults to null and ask to false, so AddDesign(name) alone is a valid call.
		/// </summary>
		DesignViewModel AddDesign(string design, ObvoMex.Model.ILibraryItem item = null, bool ask = false);
	}
}
