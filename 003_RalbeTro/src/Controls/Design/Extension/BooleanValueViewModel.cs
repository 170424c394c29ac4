/*
 * Wraps a BooleanValue so it can be handled as a ParameterViewModel; the constructor stores it
 * unchanged.
 */
using BelviNia.Extensions;

namespace RalbeTro.Controls.Design.Extension
{
    internal class BooleanValueViewModel : ParameterViewModel
    {
        public BooleanValueViewModel(BooleanValue value)
        {
            BooleanValue = value;
        }

        public BooleanValue BooleanValue { get; set; }
    }
}
