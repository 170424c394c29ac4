using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc />
    /// <summary>
    /// Interface for fuel view.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FuelView : UserControl
    {
        /// <inheritdoc />
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FuelView()
        {
            // Builds the fuel controls; a FuelViewModel is expected as the DataContext.
            InitializeComponent();
        }
    }
}
