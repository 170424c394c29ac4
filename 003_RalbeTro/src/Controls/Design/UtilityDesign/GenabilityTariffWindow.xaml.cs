/*
 * Window class whose only code is a constructor that loads its XAML-defined layout through
 * InitializeComponent.
 */
using RalbeTro.Utils;
using BelviNia.Model;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for GenabilityTariffWindow.xaml
    /// </summary>
    public partial class GenabilityTariffWindow : Window
    {
        public GenabilityTariffWindow()
        {
            InitializeComponent();
        }
    }
}
