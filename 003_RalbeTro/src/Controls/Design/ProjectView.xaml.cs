/*
 * Only loads the project settings view's XAML.
 */
namespace RalbeTro.Controls.Design
{
    public partial class ProjectView
    {
        public ProjectView()
        {
            InitializeComponent();
        }
    }
}
