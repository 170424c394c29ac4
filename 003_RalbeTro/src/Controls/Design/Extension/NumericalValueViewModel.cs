/*
 * Holds a numerical extension parameter so the view can bind to it. It adds no behavior of its
 * own.
 */
using BelviNia.Extensions;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension;

public class NumericalValueViewModel : ParameterViewModel
{
    public NumericalValueViewModel(NumericalValue value)
    {
        NumericalValue = value;
    }

    public NumericalValue NumericalValue { get; set; }
}
