using System.ComponentModel;
using BelviNia.Model;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// The design's own component, shown at the top of a design page's component list; its name
    /// follows the component's.
    /// </summary>
    public class ModelSelectionItemViewModel<T> : SelectionViewModel where T : class, IObjectName
    {
        public ModelSelectionItemViewModel(T component)
        {
            Component = component;
            if (component is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(IObjectName.Name)) RaisePropertyChanged(nameof(Name));
                };
            }
        }

        /// <summary>
        /// The component of the design.
        /// </summary>
        public T Component { get; }

        public override string Name => Component.Name;

        public override SelectionSource Source => SelectionSource.Model;
    }
}
