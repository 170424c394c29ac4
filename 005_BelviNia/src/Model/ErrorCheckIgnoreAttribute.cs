using System;

namespace BelviNia.Model
{
    /// <summary>
    /// Marks a property whose value is not walked when the model is checked for errors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ErrorCheckIgnoreAttribute : Attribute
    {
    }
}
