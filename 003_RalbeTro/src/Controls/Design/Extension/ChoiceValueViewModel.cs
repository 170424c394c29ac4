/*
 * Wraps a ChoiceValue so it can be handled as a ParameterViewModel; the constructor stores it
 * unchanged.
 */
using BelviNia.Extensions;

namespace RalbeTro.Controls.Design.Extension
{
    public class ChoiceValueViewModel : ParameterViewModel
    {
        public ChoiceValueViewModel(ChoiceValue value)
        { 
            ChoiceValue = value;
        }

        public ChoiceValue ChoiceValue { get; set; }
    }
}
