using System;

namespace BelviNia.Model
{
    /// <summary>
    /// Keeps a property out of the design variable scan and out of the problem comparison.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DesignVariableIgnoreAttribute : Attribute
    {
    }
}
