/*
 * Prepares a utility's tariff for the tariff builder. The view model takes the utility's
 * GenabilityUtilityModel, or builds a blank one with a starter tariff. It then fills in any
 * missing rate, season, calendar and lookback lists and hands the model to a TariffEditViewModel.
 * The view itself only exposes IsReadOnly and Item for binding.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;
using BelviNia.Genability.Model.Tariff;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for UtilityComponentCreateView.xaml
    /// </summary>
    public partial class UtilityComponentCreateView : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UtilityComponentCreateView), new PropertyMetadata(false));

        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(Controller), typeof(UtilityComponentCreateView), new PropertyMetadata(null));

        public UtilityComponentCreateView()
        {
            InitializeComponent();
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public Utility Item
        {
            get => (Utility)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }
    }

    public class UtilityComponentCreateViewModel : ComponentCreateViewModel<Utility>
    {
        public UtilityComponentCreateViewModel(Utility itemUtData)
        {
            GenabilityUtilityModel model = itemUtData.Model as GenabilityUtilityModel;
            // The null-conditional covers two cases: a Model that is not a GenabilityUtilityModel,
            // where the as cast yields null, and a model whose Tariff is null. Either way a new
            // model replaces it, so any lists on a model without a tariff are dropped.
            if (model?.Tariff == null)
            {
                // The new model goes only to the tariff editor, and this constructor does not
                // write it back to itemUtData.Model.
                model = new GenabilityUtilityModel
                {
                    Tariff = new BelviNia.Genability.Model.Tariff.Tariff
                    {
                        MasterTariffId = BrinotiaTariffVersion.TariffBuilderMasterTariffId,
                        BrinotiaVersion = BrinotiaTariffVersion.TariffBrinotiaVersion,
                        Currency = "USD",
                        TariffName = "New tariff from builder",
                        TariffCode = "TB1",
                        Properties = new System.Collections.ObjectModel.ObservableCollection<TariffProperty>(),
                        Rates = new System.Collections.ObjectModel.ObservableCollection<TariffRate>()
                    }
                };
            }

            // Each list is created only when null, so lists already on the model, including empty
            // ones, are kept as they are.
            if (model.VariableRates == null)
            {
                model.VariableRates = new System.Collections.Generic.List<VariableRate>();
            }

            if (model.Seasons == null)
            {
                model.Seasons = new System.Collections.Generic.List<TariffSeason>();
            }

            if (model.Calendars == null)
            {
                // A missing calendar list starts with one Holidays calendar holding no results,
                // not with an empty list.
                model.Calendars = new System.Collections.Generic.List<BelviNia.Genability.Model.Tariff.Calendar>
                {
                    new BelviNia.Genability.Model.Tariff.Calendar
                    {
                        Name = "Holidays",
                        CalendarId = 900,
                        TranslateFrom2016 = false,
                        Calendars = new System.Collections.Generic.List<CalendarResult>()
                    }
                };
            }

            if (model.LookbackTimeOfUseIds == null)
            {
                model.LookbackTimeOfUseIds = new System.Collections.Generic.List<TariffTimeOfUse>();
            }

            Utility = itemUtData;
            // Utility stays as Component while edits go through the model held by
            // TariffEditViewModel.
            TariffEditViewModel = new Tariff.TariffBuilder.TariffEditViewModel { Model = model };
        }

        public Utility Utility { get; }

        public Tariff.TariffBuilder.TariffEditViewModel TariffEditViewModel { get; }

        public override Utility Component => Utility;

        public override bool AcOrDc => false;
    }
}
