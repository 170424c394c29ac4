/*
 * Project view model whose constructors only forward to the base, and whose GetItem always returns
 * null.
 */
using BelviNia;
using BelviNia.Model.Components;
using BelviNia.Model;

namespace RalbeTro.Controls.Design.SystemControl
{
    internal class OptimizerControlViewModel : ProjectViewModel
    {
        public OptimizerControlViewModel()
        {
        }

        public OptimizerControlViewModel(IObjectName obj) : base(obj)
        {
        }

        public override IObjectName GetItem()
        {
            return null;
        }

    }
}
