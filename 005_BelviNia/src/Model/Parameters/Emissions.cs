/*
 * Holds the emissions inputs for six kinds, Co, Co2, NOx, Pm, So2 and Uhc, as serializable
 * sensitivity lists. Each kind has a penalty list and a maximum list, plus one Enforce flag per
 * maximum. Each Enforce flag drives the Disabled state of its matching maximum list, both when the
 * flag changes and once more after a load; penalty lists have no such flag. The constructor
 * creates all twelve lists empty. OnDeserialized passes every list through
 * VariableHelper.Initialize with 0 and re-applies the six Enforce flags.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using BelviNia.Model.Optimization;

namespace BelviNia.Model.Parameters
{
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Emissions")]
    public class Emissions : ModelBase
    {
        /// <summary>
        /// Creates the twelve lists empty through their setters. Unlike Economics, it does not run
        /// OnDeserialized, so the maximum lists' Disabled state is synced with the Enforce flags
        /// only after a load or when a flag changes value.
        /// </summary>
        public Emissions()
        {
            EmissionsPenaltyCoSensitivity = new Variable<decimal>();
            EmissionsPenaltyCo2Sensitivity = new Variable<decimal>();
            EmissionsPenaltyNOxSensitivity = new Variable<decimal>();
            EmissionsPenaltyPmSensitivity = new Variable<decimal>();
            EmissionsPenaltySo2Sensitivity = new Variable<decimal>();
            EmissionsPenaltyUhcSensitivity = new Variable<decimal>();
            MaxEmissionsCoSensitivity = new Variable<decimal>();
            MaxEmissionsCo2Sensitivity = new Variable<decimal>();
            MaxEmissionsNOxSensitivity = new Variable<decimal>();
            MaxEmissionsPmSensitivity = new Variable<decimal>();
            MaxEmissionsSo2Sensitivity = new Variable<decimal>();
            MaxEmissionsUhcSensitivity = new Variable<decimal>();
        }

        /// <summary>
        /// After a load, each of the twelve properties is reassigned to what
        /// VariableHelper.Initialize returns for it with 0, so the Disabled lines below act on the
        /// final objects.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context = default(StreamingContext))
        {
            EmissionsPenaltyCoSensitivity = VariableHelper.Initialize(EmissionsPenaltyCoSensitivity, 0);
            EmissionsPenaltyCo2Sensitivity = VariableHelper.Initialize(EmissionsPenaltyCo2Sensitivity, 0);
            EmissionsPenaltyNOxSensitivity = VariableHelper.Initialize(EmissionsPenaltyNOxSensitivity, 0);
            EmissionsPenaltyPmSensitivity = VariableHelper.Initialize(EmissionsPenaltyPmSensitivity, 0);
            EmissionsPenaltySo2Sensitivity = VariableHelper.Initialize(EmissionsPenaltySo2Sensitivity, 0);
            EmissionsPenaltyUhcSensitivity = VariableHelper.Initialize(EmissionsPenaltyUhcSensitivity, 0);
            MaxEmissionsCoSensitivity = VariableHelper.Initialize(MaxEmissionsCoSensitivity, 0);
            MaxEmissionsCo2Sensitivity = VariableHelper.Initialize(MaxEmissionsCo2Sensitivity, 0);
            MaxEmissionsNOxSensitivity = VariableHelper.Initialize(MaxEmissionsNOxSensitivity, 0);
            MaxEmissionsPmSensitivity = VariableHelper.Initialize(MaxEmissionsPmSensitivity, 0);
            MaxEmissionsSo2Sensitivity = VariableHelper.Initialize(MaxEmissionsSo2Sensitivity, 0);
            MaxEmissionsUhcSensitivity = VariableHelper.Initialize(MaxEmissionsUhcSensitivity, 0);
            // Re-applies each Enforce flag as the Disabled state of its maximum list. An Enforce
            // setter touches its list only when the flag changes, and skips it through ?. while
            // the list is still null, as it may be while members are being read in. Without this
            // step the two could disagree after a load. Here the Disabled property is assigned
            // directly rather than through SetDisabled.
            MaxEmissionsCoSensitivity.Disabled = !EnforceMaxEmissionsCo;
            MaxEmissionsCo2Sensitivity.Disabled = !EnforceMaxEmissionsCo2;
            MaxEmissionsNOxSensitivity.Disabled = !EnforceMaxEmissionsNOx;
            MaxEmissionsPmSensitivity.Disabled = !EnforceMaxEmissionsPm;
            MaxEmissionsSo2Sensitivity.Disabled = !EnforceMaxEmissionsSo2;
            MaxEmissionsUhcSensitivity.Disabled = !EnforceMaxEmissionsUhc;
        }


        /// <summary>
        /// Penalty lists, one per emission kind: each is a plain Set-backed property with no enable
        /// flag, tagged as a Sensitivity design variable under the key shown.
        /// </summary>
        private Variable<decimal> _emissionsPenaltyCo;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "CoPenalty")]
        public Variable<decimal> EmissionsPenaltyCoSensitivity
        {
            get { return _emissionsPenaltyCo; }
            set { Set(ref _emissionsPenaltyCo, value); }
        }

        private Variable<decimal> _emissionsPenaltyCo2;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "Co2Penalty")]
        public Variable<decimal> EmissionsPenaltyCo2Sensitivity
        {
            get { return _emissionsPenaltyCo2; }
            set { Set(ref _emissionsPenaltyCo2, value); }
        }

        private Variable<decimal> _emissionsPenaltyNOx;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "NoxPenalty")]
        public Variable<decimal> EmissionsPenaltyNOxSensitivity
        {
            get { return _emissionsPenaltyNOx; }
            set { Set(ref _emissionsPenaltyNOx, value); }
        }

        private Variable<decimal> _emissionsPenaltyPm;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "PmPenalty")]
        public Variable<decimal> EmissionsPenaltyPmSensitivity
        {
            get { return _emissionsPenaltyPm; }
            set { Set(ref _emissionsPenaltyPm, value); }
        }

        private Variable<decimal> _emissionsPenaltySo2;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "So2Penalty")]
        public Variable<decimal> EmissionsPenaltySo2Sensitivity
        {
            get { return _emissionsPenaltySo2; }
            set { Set(ref _emissionsPenaltySo2, value); }
        }

        private Variable<decimal> _emissionsPenaltyUhc;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "UhcPenalty")]
        public Variable<decimal> EmissionsPenaltyUhcSensitivity
        {
            get { return _emissionsPenaltyUhc; }
            set { Set(ref _emissionsPenaltyUhc, value); }
        }

        /// <summary>
        /// Maximum lists have the same shape as the penalty lists, but each one's Disabled state is
        /// tied to the Enforce flag of the same kind. The setter itself does not look at the flag;
        /// OnDeserialized and the Enforce setters handle that.
        /// </summary>
        private Variable<decimal> _maxEmissionsCo;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "CoMax")]
        public Variable<decimal> MaxEmissionsCoSensitivity
        {
            get { return _maxEmissionsCo; }
            set { Set(ref _maxEmissionsCo, value); }
        }

        private Variable<decimal> _maxEmissionsCo2;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "Co2Max")]
        public Variable<decimal> MaxEmissionsCo2Sensitivity
        {
            get { return _maxEmissionsCo2; }
            set { Set(ref _maxEmissionsCo2, value); }
        }

        private Variable<decimal> _maxEmissionsNOx;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "NoxMax")]
        public Variable<decimal> MaxEmissionsNOxSensitivity
        {
            get { return _maxEmissionsNOx; }
            set { Set(ref _maxEmissionsNOx, value); }
        }

        private Variable<decimal> _maxEmissionsPm;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "PmMax")]
        public Variable<decimal> MaxEmissionsPmSensitivity
        {
            get { return _maxEmissionsPm; }
            set { Set(ref _maxEmissionsPm, value); }
        }

        private Variable<decimal> _maxEmissionsSo2;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "So2Max")]
        public Variable<decimal> MaxEmissionsSo2Sensitivity
        {
            get { return _maxEmissionsSo2; }
            set { Set(ref _maxEmissionsSo2, value); }
        }

        private Variable<decimal> _maxEmissionsUhc;

        [DataMember, Browsable(false), DesignVariable(DecisionKind.Sensitivity, "UhcMax")]
        public Variable<decimal> MaxEmissionsUhcSensitivity
        {
            get { return _maxEmissionsUhc; }
            set { Set(ref _maxEmissionsUhc, value); }
        }

        /// <summary>
        /// When the flag changes, marks the Co maximum list disabled exactly when the flag is off,
        /// so setting true calls SetDisabled(false). Setting the same value again does nothing,
        /// because Set reports no change.
        /// </summary>
        private bool _enforceMaxEmissionsCo;

        [DataMember]public bool EnforceMaxEmissionsCo {
            get { return _enforceMaxEmissionsCo; }
            set
            {
                if (Set(ref _enforceMaxEmissionsCo, value))
                {
                    MaxEmissionsCoSensitivity?.SetDisabled(!_enforceMaxEmissionsCo);
                }
            }
        }

        /// <summary>
        /// Same rule for Co2: a changed flag sets the Co2 maximum list's disabled state to the
        /// flag's negation, and a null list is skipped.
        /// </summary>
        private bool _enforceMaxEmissionsCo2;

        [DataMember]
        public bool EnforceMaxEmissionsCo2
        {
            get { return _enforceMaxEmissionsCo2; }
            set
            {
                if (Set(ref _enforceMaxEmissionsCo2, value))
                {
                    MaxEmissionsCo2Sensitivity?.SetDisabled(!_enforceMaxEmissionsCo2);
                }
            }
        }

        /// <summary>
        /// Same rule for NOx: a changed flag sets the NOx maximum list's disabled state to the
        /// flag's negation, and a null list is skipped.
        /// </summary>
        private bool _enforceMaxEmissionsNOx;

        [DataMember]public bool EnforceMaxEmissionsNOx {
            get { return _enforceMaxEmissionsNOx; }
            set
            {
                if (Set(ref _enforceMaxEmissionsNOx, value))
                {
                    MaxEmissionsNOxSensitivity?.SetDisabled(!_enforceMaxEmissionsNOx);
                }
            }
        }

        /// <summary>
        /// Same rule for Pm: a changed flag sets the Pm maximum list's disabled state to the flag's
        /// negation, and a null list is skipped.
        /// </summary>
        private bool _enforceMaxEmissionsPm;

        [DataMember]public bool EnforceMaxEmissionsPm {
            get { return _enforceMaxEmissionsPm; }
            set
            {
                if (Set(ref _enforceMaxEmissionsPm, value))
                {
                    MaxEmissionsPmSensitivity?.SetDisabled(!_enforceMaxEmissionsPm);
                }
            }
        }

        /// <summary>
        /// Same rule for So2: a changed flag sets the So2 maximum list's disabled state to the
        /// flag's negation, and a null list is skipped.
        /// </summary>
        private bool _enforceMaxEmissionsSo2;

        [DataMember]public bool EnforceMaxEmissionsSo2 {
            get { return _enforceMaxEmissionsSo2; }
            set
            {
                if (Set(ref _enforceMaxEmissionsSo2, value))
                {
                    MaxEmissionsSo2Sensitivity?.SetDisabled(!_enforceMaxEmissionsSo2);
                }
            }
        }

        /// <summary>
        /// Same rule for Uhc: a changed flag sets the Uhc maximum list's disabled state to the
        /// flag's negation, and a null list is skipped.
        /// </summary>
        private bool _enforceMaxEmissionsUhc;

        [DataMember]public bool EnforceMaxEmissionsUhc {
            get { return _enforceMaxEmissionsUhc; }
            set
            {
                if (Set(ref _enforceMaxEmissionsUhc, value))
                {
                    MaxEmissionsUhcSensitivity?.SetDisabled(!_enforceMaxEmissionsUhc);
                }
            }
        }
    }
}
