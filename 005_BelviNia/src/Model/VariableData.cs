/*
 * Wraps one scanned decision variable with its ids, the object it belongs to, its group number,
 * kind and display metadata, as built by VariableHelper. Most properties are fixed at
 * construction; only Unit, IsContinuous and SetOptimizer can change later, and IsContinuous is
 * written through the Set helper of the base class.
 */
using System;
using System.Collections;
using System.ComponentModel;

using System.Reactive.Linq;
using BelviNia.Model.Optimization;

namespace BelviNia.Model
{
    public class VariableData : ModelBase
    {
        private bool _isContinous;

        public VariableData(string id, string idOld, object owner, IVariable variable, int group, DecisionKind kind, string displayName, string unit, bool deprecated = false, string deprecatedToolTip = "", bool isNumeric = true, bool isContinuous = false, bool isAuto = false, Action<bool> setOptimizer = null)
        {
            Id = id;
            IdOld = idOld;
            Owner = owner;
            Variable = variable;
            Group = group;
            Kind = kind;
            DisplayName = displayName;
            Unit = unit;
            Deprecated = deprecated;
            DeprecatedToolTip = deprecatedToolTip;
            IsNumeric = isNumeric;
            IsContinuous = isContinuous;
            IsAuto = isAuto;
            SetOptimizer = setOptimizer;
        }

        public string Id { get; }
        public string IdOld { get; }
        public object Owner { get; }
        public IVariable Variable { get; }
        public int Group { get; }
        public DecisionKind Kind { get; }
        public string DisplayName { get; }
        public string Unit { get; set; }
        public bool Deprecated { get; }
        public string DeprecatedToolTip { get; }

        public bool IsNumeric { get; }
        public bool IsContinuous
        {
            get => _isContinous;
            set => this.Set(ref _isContinous, value);
        }
        public bool IsAuto { get; }

        public Action<bool> SetOptimizer { get; set; }
        /// <summary>
        /// True only while a callback is present, whether passed to the constructor or assigned
        /// later, as VariableHelper does for wind turbine and converter optimization entries.
        /// </summary>
        public bool CanUseOptimizer => (SetOptimizer!= null);

        
        /// <summary>
        /// Exposes the variable itself as the value list, so the count in ToString is the number of
        /// values the variable holds.
        /// </summary>
        public IList Values => Variable;
        public Type OwnerType => Owner.GetType();
        public Type ValueType
        {
            get
            {
                var variableType = Variable.GetType();
                // Non-generic variable types report decimal, while a generic one reports its first
                // type argument, so a Variable<int> gives int.
                return variableType.IsGenericType == false ? typeof(decimal) : variableType.GenericTypeArguments[0];
            }
        }

        public override string ToString()
        {
            // A property path "Generators[0].Capacity" holding three values prints as
            // "Generators[0].Capacity {3}".
            return Id + " {"+ Values.Count +"}";
        }
    }
}
