/*
 * Holds the settings of the built-in dispatch strategies and turns the dispatch settings of a
 * legacy system control into controller components. A hook run by the constructor and again after
 * deserialization fills an empty Name and Abbreviation from the strategy. Create builds its
 * controllers with object initializers that run after that hook, so it sets the labels itself.
 * Create and the hook both take their labels from DefaultName and DefaultAbbreviation.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelviNia.Utils;
using BelviNia.Model.Parameters;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// The engine's built-in dispatch: cycle charging, load following, or the combination that
    /// picks the cheaper of the two each time step.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Internal Controller")]
    public class InternalController : Controller
    {
        /// <summary>
        /// Defaults to CycleCharging, the first enum member, so a fresh controller is labelled
        /// "Cycle Charging" and "CC" until its Strategy and Name are set.
        /// </summary>
        private Strategies _strategy;
        private Minimization _minimizationStrategy;
        private bool _applySetpointSoc;
        /// <summary>
        /// Create falls back to 80 when the system control lists no setpoint values.
        /// </summary>
        private decimal _setpointSoc;
        private bool _allowParallelGenerators;
        private bool _allowUndersizedGenerators;
        private bool _allowDieselOffOperation;
        private bool _allowExcessElectricityToServeThermalLoad;

        /// <summary>
        /// Members are serialized by name.
        /// </summary>
        [DataContract(Namespace = "")]
        public enum Strategies
        {
            /// <summary>
            /// The first member is the default value of the field, so reordering these members
            /// changes what a new controller starts as.
            /// </summary>
            [EnumMember]
            CycleCharging,
            [EnumMember]
            LoadFollowing,
            [EnumMember]
            Combined
        }

        public InternalController()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            // A name read from a file is kept. Strategy is already deserialized at this point, so
            // for example a file with LoadFollowing and no name gets "Load Following" and "LF".
            if (string.IsNullOrEmpty(Name))
            {
                Name = DefaultName(Strategy);
            }

            if (string.IsNullOrEmpty(Abbreviation))
            {
                Abbreviation = DefaultAbbreviation(Strategy);
            }
        }

        [DataMember]
        public Strategies Strategy
        {
            get => _strategy;
            set => Set(ref _strategy, value);
        }

        [DataMember]
        public Minimization MinimizationStrategy
        {
            get => _minimizationStrategy;
            set => Set(ref _minimizationStrategy, value);
        }

        /// <summary>
        /// Cycle charging charges storage up to SetpointSoc once it starts charging.
        /// </summary>
        [DataMember]
        public bool ApplySetpointSoc
        {
            get => _applySetpointSoc;
            set => Set(ref _applySetpointSoc, value);
        }

        /// <summary>
        /// Setpoint state of charge, in percent.
        /// </summary>
        [DataMember]
        public decimal SetpointSoc
        {
            get => _setpointSoc;
            set => Set(ref _setpointSoc, value);
        }

        [DataMember]
        public bool AllowParallelGenerators
        {
            get => _allowParallelGenerators;
            set => Set(ref _allowParallelGenerators, value);
        }

        [DataMember]
        public bool AllowUndersizedGenerators
        {
            get => _allowUndersizedGenerators;
            set => Set(ref _allowUndersizedGenerators, value);
        }

        [DataMember]
        public bool AllowDieselOffOperation
        {
            get => _allowDieselOffOperation;
            set => Set(ref _allowDieselOffOperation, value);
        }

        [DataMember]
        public bool AllowExcessElectricityToServeThermalLoad
        {
            get => _allowExcessElectricityToServeThermalLoad;
            set => Set(ref _allowExcessElectricityToServeThermalLoad, value);
        }

        [IgnoreDataMember]
        public override bool SupportsDispatchLog => true;

        /// <summary>
        /// The controllers of a problem that predates controller components, built from the
        /// dispatch settings that used to live in the system control: the external dispatcher
        /// when one was set, otherwise one internal controller per checked strategy, and load
        /// following when none was checked.
        /// </summary>
        public static List<Controller> Create(SystemControl systemControl, SolviVelblem problem)
        {
            var controllers = new List<Controller>();
            // With no system control there is nothing to convert, so the result is a single
            // load-following controller. The labels are set explicitly because the constructor
            // already gave the controller the cycle-charging labels.
            if (systemControl == null)
            {
                controllers.Add(new InternalController { Strategy = Strategies.LoadFollowing, Name = DefaultName(Strategies.LoadFollowing), Abbreviation = DefaultAbbreviation(Strategies.LoadFollowing) });
                return controllers;
            }

#pragma warning disable 618
            // An engine extension takes precedence: the checked strategies are ignored and the
            // list holds only the external controller.
            if (systemControl.EngineExtension != null)
            {
                var extension = systemControl.EngineExtension;
                // When there is no dispatcher, the name falls back to "External Controller" and
                // the abbreviation to "External". Missing capabilities become a new instance.
                var external = new ExternalController
                {
                    Name = extension.Dispatcher?.Name ?? "External Controller",
                    Abbreviation = extension.Dispatcher?.Name ?? "External",
                    Capabilities = extension.Capabilities ?? new Extensions.Capabilities(),
                };
                if (extension.Dispatcher?.Parameters != null)
                {
                    // The parameters go into a new list, so adding to or removing from it leaves
                    // the extension's list unchanged. Without dispatcher parameters, the empty
                    // list from the constructor stays.
                    external.Parameters = new List<Extensions.Parameter>(extension.Dispatcher.Parameters);
                }
                controllers.Add(external);
                return controllers;
            }

            // Cycle charging comes before load following, so with both checked the result is [CC,
            // LF]. Combined is never produced here.
            var strategies = new List<Strategies>();
            if (systemControl.CheckDispatchCycleCharging)
            {
                strategies.Add(Strategies.CycleCharging);
            }
            if (systemControl.CheckDispatchLoadFollowing)
            {
                strategies.Add(Strategies.LoadFollowing);
            }
            if (strategies.Count == 0)
            {
                strategies.Add(Strategies.LoadFollowing);
            }

            foreach (var strategy in strategies)
            {
                // Each controller gets the same shared options. The minimization cast maps by
                // underlying number. SetpointSoc takes the first sensitivity value, so [60, 70]
                // gives 60. The two disallow flags are inverted into their allow counterparts.
                controllers.Add(new InternalController
                {
                    Strategy = strategy,
                    Name = DefaultName(strategy),
                    Abbreviation = DefaultAbbreviation(strategy),
                    MinimizationStrategy = (Minimization)(int)systemControl.MinimizationStrategy,
                    ApplySetpointSoc = systemControl.ApplySetpointStateOfCharge,
                    SetpointSoc = systemControl.SetpointStateOfChargeSensitivity != null && systemControl.SetpointStateOfChargeSensitivity.Count > 0
                        ? systemControl.SetpointStateOfChargeSensitivity[0]
                        : 80M,
                    AllowParallelGenerators = systemControl.AllowGeneratorsToOperateSimultaneously,
                    AllowUndersizedGenerators = !systemControl.DisallowUndersizedGenerators,
                    AllowDieselOffOperation = !systemControl.DisallowDieselOffOperation,
                    AllowExcessElectricityToServeThermalLoad = systemControl.AllowExcessElectricityToServeThermalLoad,
                });
            }
#pragma warning restore 618

            return controllers;
        }

        private static string DefaultName(Strategies strategy)
        {
            // Any value other than CycleCharging or Combined falls to the default, including
            // LoadFollowing and numbers outside the enum.
            switch (strategy)
            {
                case Strategies.CycleCharging:
                    return "Cycle Charging";
                case Strategies.Combined:
                    return "Combined Dispatch";
                default:
                    return "Load Following";
            }
        }

        private static string DefaultAbbreviation(Strategies strategy)
        {
            // The abbreviation follows the same cases as DefaultName, so the two labels stay
            // paired: "CC" with "Cycle Charging", "CD" with "Combined Dispatch", and "LF"
            // otherwise.
            switch (strategy)
            {
                case Strategies.CycleCharging:
                    return "CC";
                case Strategies.Combined:
                    return "CD";
                default:
                    return "LF";
            }
        }
    }
}
