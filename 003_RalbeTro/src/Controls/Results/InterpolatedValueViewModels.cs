/*
 * Holds data for a view of interpolated sensitivity results: named variables with their value
 * lists, and system types, each with a metric and a display brush.
 */
using BelviNia.Model;
using BelviNia.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace RalbeTro.Controls.Results
{
    public class InterpolatedValuesViewModel : ControlsViewModel
    {
        public InterpolatedValuesViewModel() : base()
        {

        }

        /// <summary>
        /// Both collections are plain auto-properties that a caller fills; assigning them raises no
        /// change notification from this class.
        /// </summary>
        public ObservableCollection<InterpolatedSensitivityVariable> SensitivityVariables { get; set; }
        public ObservableCollection<SystemTypeCost> SystemTypes { get; set; }



    }

    public class InterpolatedSensitivityVariable : ModelBase
    {
        public string DisplayName { get; set; }

        public IReadOnlyList<decimal> Values { get; set; }

    }

    public class SystemTypeCost : ModelBase
    {
        public string SystemType { get; set; }

        public decimal Metric { get; set; }

        public Brush Color { get; set; }
        
    }
}
