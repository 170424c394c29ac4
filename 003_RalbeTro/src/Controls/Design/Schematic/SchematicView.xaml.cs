using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Schematic
{
    /// <summary>
    /// The schematic of the current model (AC and DC buses with their components, the loads
    /// between them, thermal and hydrogen rows below). It shows the program's SchematicViewModel
    /// (ControlsViewModel.Schematic), which the first schematic shown creates.
    /// </summary>
    public partial class SchematicView : UserControl
    {
        public SchematicView()
        {
            InitializeComponent();
            DataContext = ControlsViewModel.Schematic ?? (ControlsViewModel.Schematic = new SchematicViewModel());
            DataContextChanged += (sender, args) => UpdateBuses();
            if (DataContext is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(SchematicViewModel.OneBus)) UpdateBuses();
                };
            }
            UpdateBuses();
        }

        /// <summary>
        /// The DC bus is drawn only on a two-bus system.
        /// </summary>
        private void UpdateBuses()
        {
            var visibility = (DataContext as SchematicViewModel)?.OneBus == false ? Visibility.Visible : Visibility.Collapsed;
            DcBus.Visibility = visibility;
            DcLabel.Visibility = visibility;
        }

        /// <summary>
        /// Lays the schematic out at the given size for printing (a report image) and returns it.
        /// </summary>
        public FrameworkElement FormatPrint(double width, double height)
        {
            Width = width;
            Height = height;
            Measure(new Size(width, height));
            Arrange(new Rect(0, 0, width, height));
            UpdateLayout();
            return this;
        }
    }
}
