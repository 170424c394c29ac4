/*
 * Holds the optimizer's serialized settings, each a change-notifying property: simulation cap,
 * precisions, spacing, focus factor and display switches. The two precision setters also record a
 * warning-level validation result. OnDeserialized, which the constructor also runs, turns advanced
 * inputs on once for objects that have not yet had that default applied.
 */
using System.Runtime.Serialization;
using BelviNia.Utils;

namespace BelviNia.Model.Parameters
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Optimizer")]
    public class OptimizerControl : ModelBase
    {
        public OptimizerControl()
        {
            OnDeserialized();
        }

        /// <summary>
        /// ShowAdvancedInputsNotNeeded marks that the default has been applied. A fresh object, or
        /// a file without the flag, reads as false, so ShowAdvancedInputs is forced on and the flag
        /// is set. After that, later loads keep the saved ShowAdvancedInputs. Fields are written
        /// directly, so no change events fire.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            // By default we never hide advanced inputs, at designer and at optimizer windows
            if (!_showAdvancedInputsNotNeeded)
            {
                _showAdvancedInputs = true;
            }

            _showAdvancedInputsNotNeeded = true;
        }

        private int _maximumSimulations;
        [DataMember]public int MaximumSimulations {
            get { return _maximumSimulations; }
            set { Set(ref _maximumSimulations, value); }
        }

        private decimal _systemDesignPrecision;

        [DataMember] public decimal SystemDesignPrecision {
            get { return _systemDesignPrecision; }
            set
            {
                // On a change, the result of CheckMin against a floor of 0.0001 is stored as a
                // warning under this property's name; the value itself is kept either way.
                if (Set(ref _systemDesignPrecision, value))
                {
                    SetErrors(ValidationUtils.CheckMin(_systemDesignPrecision, 0.0001M, "system design precision"), nameof(SystemDesignPrecision), ErrorClassification.Warning);
                }
            }
        }

        private decimal _npcPrecision;

        [DataMember]public decimal NpcPrecision {
            get { return _npcPrecision; }
            set
            {
                // Same warning check as SystemDesignPrecision, with the same 0.0001 floor.
                if (Set(ref _npcPrecision, value))
                {
                    SetErrors(ValidationUtils.CheckMin(_npcPrecision, 0.0001M, "NPC precision"), nameof(NpcPrecision), ErrorClassification.Warning);
                }
            }
        }

        private decimal _minimumSpacing;

        [DataMember]public decimal MinimumSpacing {
            get { return _minimumSpacing; }
            set { Set(ref _minimumSpacing, value); }
        }

        private decimal _focusFactor;

        [DataMember]public decimal FocusFactor {
            get { return _focusFactor; }
            set { Set(ref _focusFactor, value); }
        }

        private bool _optimizeCategoryWinners;

        [DataMember]public bool OptimizeCategoryWinners {
            get { return _optimizeCategoryWinners; }
            set { Set(ref _optimizeCategoryWinners, value); }
        }

        private bool _showAdvancedInputs;

        [DataMember]public bool ShowAdvancedInputs {
            get { return _showAdvancedInputs; }
            set { Set(ref _showAdvancedInputs, value); }
        }

        private bool _useBaseCase;

        [DataMember]public bool UseBaseCase {
            get { return _useBaseCase; }
            set { Set(ref _useBaseCase, value); }
        }

        private bool _showAdvancedInputsNotNeeded;

        [DataMember]public bool ShowAdvancedInputsNotNeeded {
            get { return _showAdvancedInputsNotNeeded; }
            set { Set(ref _showAdvancedInputsNotNeeded, value); }
        }
    }
}
