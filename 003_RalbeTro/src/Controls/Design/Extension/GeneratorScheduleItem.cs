/*
 * Represents one row of a generator schedule: a configuration number and an on/off flag for each
 * generator slot. Any change to the flag list, or replacing the list, is reported as a Generators
 * property change, which the owning schedule uses to write its configuration string back.
 */
using System.Collections.ObjectModel;
using BelviNia.Model;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension
{
    public class GeneratorScheduleItem : ModelBase
    {
        int _number;
        ObservableCollection<bool> _generators;

        public GeneratorScheduleItem()
        {
            // Starts with 20 slots, all off, so indexes 0 to 19 are valid on a new item.
            Generators = new ObservableCollection<bool>();
            for (var i = 0; i < 20; i++)
                Generators.Add(false);

            Generators.CollectionChanged += (sender, args) => RaisePropertyChanged(nameof(Generators));
        }

        public int Number
        {
            get => _number;
            set
            {
                // Unchanged values raise nothing, which stops renumbering from cascading.
                if (_number == value) return;
                _number = value;
                RaisePropertyChanged(nameof(Number));
            }
        }

        public ObservableCollection<bool> Generators
        {
            get => _generators;
            set
            {
                if (_generators == value) return;
                _generators = value;
                if (_generators != null)
                    _generators.CollectionChanged += (sender, args) => RaisePropertyChanged(nameof(Generators));
                RaisePropertyChanged(nameof(Generators));
            }
        }
    }
}
