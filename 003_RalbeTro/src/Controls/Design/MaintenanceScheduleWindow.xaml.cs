using System.Windows;

namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// Dialog holding a component's maintenance schedule (a MaintenanceViewModel as DataContext);
    /// edits go straight into the component.
    /// </summary>
    public partial class MaintenanceScheduleWindow : Window
    {
        public MaintenanceScheduleWindow()
        {
            InitializeComponent();
        }
    }
}
