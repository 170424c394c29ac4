/*
 * Common base for the type-specific parameter view models, exposing the raw parameter.
 */
using BelviNia.Extensions;
using JalleTro;

namespace RalbeTro.Controls.Design.Extension
{
    public abstract class ParameterViewModel : ViewModelBase
    {
        public Parameter Paremeter { get; set; }
    }
}
