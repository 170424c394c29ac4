/*
 * Code-behind for the PV wizard's finish step view; it only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Services;
using BelviNia.Utils;

namespace RalbeTro.Controls.PvWizards.Step
{
	/// <summary>
	///     Interaction logic for PvCompleteStepView.xaml
	/// </summary>
	public partial class PvCompleteStepView : UserControl
	{
		public PvCompleteStepView()
		{
			InitializeComponent();
		}
	}
}
