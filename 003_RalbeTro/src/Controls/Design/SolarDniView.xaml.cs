/*
 * Only loads the solar DNI view's XAML.
 */
namespace RalbeTro.Controls.Design
{
    public partial class SolarDniView
    {
        public SolarDniView()
        {
            InitializeComponent ();
        }
    }
}
