using ObvoMex.Model;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Library editor of a converter; every change of the converter refreshes all bindings.
    /// </summary>
    public class ConverterComponentCreateViewModel : ComponentCreateViewModel<Converter>
    {
        private Converter _converter;

        public ConverterComponentCreateViewModel(ILibraryItem<Converter> converter, bool ro)
        {
            ReadOnly = ro;
            Converter = converter.Data;
        }

        public Converter Converter
        {
            get => _converter;
            set
            {
                if (!Set(ref _converter, value)) return;
                if (_converter != null)
                    _converter.PropertyChanged += (sender, args) => RaisePropertyChanged("");
            }
        }

        public override Converter Component => Converter;

        /// <summary>
        /// A converter joins the AC and DC buses, so it belongs to neither.
        /// </summary>
        public override bool AcOrDc => false;
    }
}
