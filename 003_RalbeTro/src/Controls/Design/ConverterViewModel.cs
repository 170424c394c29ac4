using BelviNia.Model.Components;
using RalbeTro.Properties;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// View model for converter.
    /// </summary>
    public class ConverterViewModel : ComponentViewModel<Converter>
    {
        /// <inheritdoc />
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="component">Converter component passed down.</param>
        [UsedImplicitly]
        public ConverterViewModel(Converter component) : base(component)
        {
        }

        /// <inheritdoc />
        /// <summary>
        /// Replaces the current converter with a new one.
        /// </summary>
        /// <param name="oldComponent">Old controller to remove.</param>
        /// <param name="newComponent">New controller to replace oldComponent with.</param>
        protected override void OnReplaceComponent(Converter oldComponent, Converter newComponent)
        {
            // The old converter is removed before the new one is added, so both are never in the
            // problem together.
            ControlsViewModel.Homer.Problem.Remove(oldComponent);
            ControlsViewModel.Homer.Problem.Add(newComponent);
        }

        /// <summary>
        /// Sent as the ad spot; it must match the string the view passes to HyperlinkRedirect.
        /// </summary>
        protected override string Spot { get; } = "converter";
    }
}
