/*
 * Lets the user pick an EV charger from the library selection items and exposes details of that
 * pick. The constructor preselects an item and then listens to its own PropertyChanged. A change
 * of SelectedViewModel raises SelectedEvCharger. That second notification passes through the same
 * handler and raises IsDeferrable, the specifications and the profile, so all derived properties
 * refresh from one selection change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using RalbeTro.Controls.Design;
using BelviNia.Model.Components.ElectricVehicle;

namespace RalbeTro.Elegant.Choose
{
  public class ChooseEvChargerViewModel : ChooseComponentViewModel<EvCharger>
  {
    public ChooseEvChargerViewModel()
    {
      // Picks the first item whose name lacks "Blank". If every name contains it, or the list is
      // empty, the selection is left as it was.
      var delta = SelectionViewModels.FirstOrDefault(x => !x.Name.Contains("Blank"));
      if (delta != null)
      {
        SelectedViewModel = delta;
      }

      PropertyChanged += ChooseEvChargerViewModel_PropertyChanged;
    }

    private void ChooseEvChargerViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(SelectedViewModel):
          RaisePropertyChanged(nameof(SelectedEvCharger));
          break;
        case nameof(SelectedEvCharger):
          RaisePropertyChanged(nameof(IsDeferrable));
          RaisePropertyChanged(nameof(SelectedChargerSpecifications));
          RaisePropertyChanged(nameof(SelectedProfile));
          break;
      }
    }

    public EvCharger SelectedEvCharger =>
      (SelectedViewModel as LibrarySelectionItemViewModel<EvCharger>)?.LibraryItem.Data;

    public bool IsDeferrable => SelectedEvCharger is DeferrableCharger;

    public Specifications SelectedChargerSpecifications
    {
      get
      {
        // With nothing selected, an empty Specifications is returned instead of null, so bindings
        // always get an object.
        if (SelectedEvCharger == null) return new Specifications();

        if (SelectedEvCharger is DeferrableCharger deferrable) return new Specifications(deferrable);

        if (SelectedEvCharger is FastCharger fast) return new Specifications(fast);

        // Only deferrable and fast chargers are mapped. Any other EvCharger subtype throws here.
        throw new NotImplementedException("Charger type not recognized");
      }

    }

    public UseProfileSummary SelectedProfile
    {
      get
      {
        // The as-cast passes null when the charger is not a MonthlyProfileEvCharger, including
        // when nothing is selected.
        return new UseProfileSummary
          (SelectedEvCharger as MonthlyProfileEvCharger);
      }
    
    }
  }
}
