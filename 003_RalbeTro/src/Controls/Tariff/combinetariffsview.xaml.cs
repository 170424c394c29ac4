/*
 * Code-behind for the combine tariffs user control. It adds nothing beyond the content that
 * InitializeComponent builds from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using RalbeTro.Controls.Design;
using RalbeTro.Controls.Design.UtilityDesign;
using RalbeTro.Elegant.Choose;
using BelviNia.Model.Components.Utility;
using JalleTro;
using Telerik.Windows.Controls;

namespace RalbeTro.Controls.Tariff
{
    /// <summary>
    ///     Interaction logic for CombineTariffsView.xaml
    /// </summary>
    public partial class CombineTariffsView : UserControl
    {


        /// <inheritdoc />
        public CombineTariffsView()
        {
            InitializeComponent();
        }
    }
}
