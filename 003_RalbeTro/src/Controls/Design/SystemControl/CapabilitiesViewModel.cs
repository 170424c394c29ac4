using BelviNia.Extensions;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.SystemControl
{
    /// <summary>
    /// One line of a controller's capability list: which components it can dispatch, how many, on
    /// which bus and whether with a dedicated converter.
    /// </summary>
    public class CapabilitiesViewModel
    {
        public CapabilitiesViewModel(ComponentCapability capability)
        {
            Capability = capability;
        }

        public ComponentCapability Capability { get; }

        public string Name => Capability.DisplayName;

        public int Minimum => Capability.Minimum;

        public int Maximum => Capability.Maximum;

        public Connection Bus => Capability.Bus;

        public bool? DedicatedConverter => Capability.DedicatedConverter;

        /// <summary>
        /// E.g. "Generator: 1 to 3".
        /// </summary>
        public string Text => Minimum == Maximum ? $"{Name}: {Minimum}" : $"{Name}: {Minimum} to {Maximum}";
    }
}
