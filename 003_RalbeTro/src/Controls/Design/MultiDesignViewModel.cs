/*
 * Builds one view model per design object returned by the design page for a detail key, creating
 * each by reflection from a supplied view-model type, and tracks which one is selected. An empty
 * collection leaves Designs null and nothing selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelviNia.Model.Optimization;
using BelviNia.Model.Results;

namespace RalbeTro.Controls.Design
{
	internal class MultiDesignViewModel: DesignViewModel
	{
		public MultiDesignViewModel(string detail, Type vmType)
		{
			var collection = new List<object>(ControlsViewModel.DesignPage.DesignGetCollection(detail));
			var nDesigns = collection.Count;
			if (nDesigns == 0) return;
			Designs = new ObservableCollection<DesignViewModel>();
			CreateClones(collection, vmType);
		}

		private void CreateClones(IEnumerable<object> collection, Type vmType)
		{
			Designs.Clear();
			foreach (var design in collection)
			{
				// vmType needs a public constructor that takes the single design object, and its
				// instances must derive from DesignViewModel for this cast to succeed.
				Designs.Add((DesignViewModel) Activator.CreateInstance(vmType, new [] {design}));
			}
			SelectedDesign = Designs[0];
		}

		public ObservableCollection<DesignViewModel> Designs { get; private set; }

		private DesignViewModel _selectedDesign;

		public DesignViewModel SelectedDesign
		{
			get { return _selectedDesign; }
			set
			{
				if (_selectedDesign == value) return;
				_selectedDesign = value;
				RaisePropertyChanged("SelectedDesign");
			}
		}

		protected override void Remove(string stooge)
		{
			throw new ArgumentException();
		}
	}
}
