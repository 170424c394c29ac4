/*
 * Evaluation window whose hyperlink clicks pass the link's absolute URI to Browser.Launch.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using RalbeTro.Utils;

namespace SolsaTia.Licensing
{
	public partial class EvaluationWindow : Window
	{
		public EvaluationWindow()
		{
			InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Browser.Launch(e.Uri.AbsoluteUri);
			// Marking the event handled stops WPF's own navigation.
			e.Handled = true;
		}
	}
}
