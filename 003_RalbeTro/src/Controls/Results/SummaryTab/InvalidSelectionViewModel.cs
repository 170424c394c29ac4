/*
 * Summary view model that adds nothing of its own and passes null and an empty string to the base
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;
using BelviNia.Model;

namespace RalbeTro.Controls.Results.SummaryTab
{
    public class InvalidSelectionViewModel : ResultsSummaryViewModel
    {
        public InvalidSelectionViewModel()
            : base(null, "")
        {
        }
    }
}
