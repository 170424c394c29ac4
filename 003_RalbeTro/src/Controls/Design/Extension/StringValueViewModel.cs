/*
 * Holds a string extension parameter so the view can bind to it. It adds no behavior of its own.
 */
using BelviNia.Extensions;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension
{
    public class StringValueViewModel : ParameterViewModel
    {
        public StringValueViewModel(StringValue value)
        {
            StringValue = value;
        }

        public StringValue StringValue { get; set; }
    }
}
