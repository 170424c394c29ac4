using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace BelviNia.Model.LoadBuilder
{
    /// <summary>
    /// Builds electric loads from equipment: BaseItems is the catalogue of equipment (kept in a
    /// text file at BasePath), Definitions the loads being assembled from it.
    /// </summary>
    [DataContract(Namespace = "")]
    public class LoadBuilderModel : ModelBase
    {
        private ObservableCollection<LoadItemModel> _baseItems;
        private ObservableCollection<LoadDefinition> _definitions;
        private string _basePath;

        public LoadBuilderModel()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            BaseItems = BaseItems ?? new ObservableCollection<LoadItemModel>();
            // There is always a definition to build into.
            Definitions = Definitions ?? new ObservableCollection<LoadDefinition>();
            if (Definitions.Count == 0)
            {
                Definitions.Add(new LoadDefinition());
            }
        }

        [DataMember]
        public ObservableCollection<LoadItemModel> BaseItems
        {
            get => _baseItems;
            set => Set(ref _baseItems, value);
        }

        [DataMember]
        public ObservableCollection<LoadDefinition> Definitions
        {
            get => _definitions;
            set => Set(ref _definitions, value);
        }

        /// <summary>
        /// File the equipment catalogue was last read from or written to; null until then.
        /// </summary>
        [DataMember]
        public string BasePath
        {
            get => _basePath;
            set => Set(ref _basePath, value);
        }

        /// <summary>
        /// Writes the items as tab-separated lines (name, power in kW, quantity, start hour, end
        /// hour) in invariant culture, under a header line.
        /// </summary>
        public static string WriteItems(IEnumerable<LoadItemModel> items)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.WriteLine(string.Join("\t", Header));
                foreach (var item in items ?? Enumerable.Empty<LoadItemModel>())
                {
                    writer.WriteLine(string.Join("\t",
                        (item.Name ?? string.Empty).Replace('\t', ' '),
                        item.PowerKw.ToString(CultureInfo.InvariantCulture),
                        item.Quantity.ToString(CultureInfo.InvariantCulture),
                        item.StartHour.ToString(CultureInfo.InvariantCulture),
                        item.EndHour.ToString(CultureInfo.InvariantCulture)));
                }

                return writer.ToString();
            }
        }

        /// <summary>
        /// Reads text written by WriteItems. Blank lines and the header are skipped; a line that
        /// cannot be read throws FormatException naming its line number.
        /// </summary>
        public static List<LoadItemModel> ReadItems(string text)
        {
            var items = new List<LoadItemModel>();
            var lines = (text ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (string.IsNullOrWhiteSpace(line) || line.StartsWith(Header[0] + "\t", StringComparison.Ordinal))
                {
                    continue;
                }

                var fields = line.Split('\t');
                if (fields.Length < 5
                    || !decimal.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var power)
                    || !int.TryParse(fields[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var quantity)
                    || !int.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out var start)
                    || !int.TryParse(fields[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out var end))
                {
                    throw new FormatException($"Line {i + 1} is not an equipment item: {line}");
                }

                items.Add(new LoadItemModel
                {
                    Name = fields[0],
                    PowerKw = power,
                    Quantity = quantity,
                    StartHour = start,
                    EndHour = end
                });
            }

            return items;
        }

        private static readonly string[] Header = { "Name", "Power (kW)", "Quantity", "Start hour", "End hour" };
    }
}
