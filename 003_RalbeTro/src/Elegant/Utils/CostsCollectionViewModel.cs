/*
 * Edits one labelled list of cost items through add and delete commands. Items is the caller's own
 * collection, so the changes reach whatever model owns it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BelviNia.Model.Optimization;
using JalleTro;

namespace RalbeTro.Elegant.Utils
{
    public class CostsCollectionViewModel : ViewModelBase
    {
        public string Label { get; }
        public ObservableCollection<ComplexCostItem> Items { get; }
        public System.Collections.Generic.List<UnitOption> Units { get; }

        public CostsCollectionViewModel(string label, ObservableCollection<ComplexCostItem> items, System.Collections.Generic.IEnumerable<UnitOption> units)
        {
            Label = label;
            Items = items;
            // The units are copied into a list. It must not be empty, because Add calls First on
            // it.
            Units = units.ToList();
            AddCommand = new RelayCommand(Add, "CCVM Add");
            // A parameter that is not a ComplexCostItem turns into null, and removing null removes
            // nothing.
            DeleteCommand = new RelayCommand(x => Delete(x as ComplexCostItem), "CCVM Delete");
        }

        public ICommand AddCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        private void Add()
        {
            // New rows get a placeholder name, a zero value and the first unit in the list.
            var item = new ComplexCostItem("")
            {
                Name = "Cost Label",
                CostUnit = Units.First().Value,
                Value = 0
            };
            Items.Add(item);
        }

        private void Delete(ComplexCostItem item)
        {
            Items.Remove(item);
        }
    }
}
