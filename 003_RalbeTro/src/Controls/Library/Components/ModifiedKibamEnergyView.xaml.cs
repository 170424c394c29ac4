/*
 * Loads the XAML layout of ModifiedKibamEnergyView and adds no behaviour of its own.
 */
using BelviNia.Model.Components;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    public partial class ModifiedKibamEnergyView : UserControl
    {
        public ModifiedKibamEnergyView()
        {
            InitializeComponent();
        }
    }
}
