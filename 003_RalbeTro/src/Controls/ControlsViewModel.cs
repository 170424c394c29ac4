/*
 * Holds the application-wide state that every control view model shares: the current model root,
 * the current view state, the design page, the schematic view model and the events announcing
 * changes to them. Every field, property and event except the instance method that raises
 * CalculationComplete is static, so any subclass instance reads and writes the same values.
 * Setting Brinotia or State raises ModelChanged or StateChanged only when the new value differs,
 * and subscribers receive a null sender. SetCulture() reads Brinotia.Problem, so it needs the
 * model root to be set first.
 */
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.Schematic;
using RalbeTro.Utils;
using BelviNia.Model;
using System;
using System.Globalization;
using System.Threading;
using RalbeTro.Controls.ViewStates;
using JalleTro;

namespace RalbeTro.Controls
{
    public abstract class ControlsViewModel : ViewModelBase
    {
        private static Brinotia _brinotia;
        private static ViewState _state;

        public static Brinotia Brinotia
        {
            get { return _brinotia; }
            set
            {
                if (_brinotia == value) return;

                _brinotia = value;

                RaiseModelChanged();
            }
        }

        /// <summary>
        /// The same model root under its older name.
        /// </summary>
        public static Brinotia Homer { get => Brinotia; set => Brinotia = value; }

        public static ViewState State
        {
            get { return _state; }
            set
            {
                if (_state == value) return;

                _state = value;

                RaiseStateChanged();
            }
        }

        /// <summary>
        /// Must be assigned before GlobalCommands' resource commands run, because they call through
        /// it without a null check.
        /// </summary>
        public static IDesignControl DesignPage { get; set; }

        /// <summary>
        /// Formats numbers and money in the problem's currency on this thread and on threads started later.
        /// </summary>
        protected static void SetCulture()
        {
            // Reads Brinotia.Problem.Currency, so Brinotia must be non-null here or this throws.
            SetCulture(Currency.GetCurrentUpdateCulture(Brinotia.Problem.Currency));
        }

        protected static void SetCulture(CultureInfo culture)
        {
            // A null culture leaves every current and default culture unchanged.
            if (culture == null) return;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            // The DefaultThread* settings apply only to threads created after this call, while the
            // two lines above change the calling thread.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        public static event EventHandler<EventArgs> CalculationComplete;

        protected void RaiseCalculationComplete()
        {
            // Unlike the other events here, this one passes the raising instance as sender.
            CalculationComplete?.Invoke(this, EventArgs.Empty);
        }

        protected static event EventHandler ModelChanged;

        static void RaiseModelChanged()
        {
            ModelChanged?.Invoke(null, EventArgs.Empty);
        }

        protected static event EventHandler StateChanged;

        static void RaiseStateChanged()
        {
            StateChanged?.Invoke(null, EventArgs.Empty);
        }

        public static SchematicViewModel Schematic { get; set; }

        public static event EventHandler ResultsCleared;
        protected static void RaiseResultsCleared()
        {
            ResultsCleared?.Invoke(null, EventArgs.Empty);
        }
    }
}
