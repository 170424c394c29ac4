/*
 * Code-behind that just loads the control's XAML-defined layout on construction.
 */
using System.Windows.Controls;

namespace RalbeTro.Utils
{
    public partial class GeneratorWeeklyScheduleEditorView : UserControl
    {
        public GeneratorWeeklyScheduleEditorView()
        {
            InitializeComponent();
        }

    }
}
