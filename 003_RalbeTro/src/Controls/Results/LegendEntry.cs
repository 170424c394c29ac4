/*
 * Holds one legend item, a color and a name, each stored through the inherited Set helper.
 */
using System.Windows.Media;
using BelviNia.Model;

namespace RalbeTro.Controls.Results
{
    public class LegendEntry : ModelBase
    {
        private Color _color;
        private string _name;
        public Color Color { get => _color; set {Set(ref _color, value); }}
        public string Name { get => _name; set { Set(ref _name, value); }}
        public LegendEntry()
        {
        }
    }
}
