/*
 * Writes stored design-case values into the helper's variables, matching each case name against
 * the new-style Id. A name with no match is reported through Trace and skipped, so the remaining
 * cases still apply.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BelviNia.Model.Grids;
using BelviNia.Model.LoadFancy;
using BelviNia.Model.Resources;
using BelviNia.Model.TimeSeries;

namespace BelviNia.Model
{
    public static class VariableHelperExtensions
    {
        public static void SetValuesFromDesignCases(this VariableHelper self, IEnumerable<DesignCase> designCases)
        {
            foreach (var designCase in designCases)
            {
                if (self.VariablesByName.TryGetValue(designCase.Name, out var variableData) == false)
                {
                    Trace.TraceError("setting value for missing variable '" + designCase.Name + "'");
                    continue;
                }
                // How the stored value is converted and stored is left to the variable's SetValue.
                variableData.Variable.SetValue(designCase.Value);
            }
        }
    }
}
