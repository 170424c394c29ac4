/*
 * Code-behind for the schematic view. Help-tip links with absolute URIs open in the browser, and
 * relative ones become keywords looked up in a compiled help file. The logo opens a fixed website.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Navigation;
using RalbeTro.Elegant.Components;
using BelviNia.Model;
using BelviNia.Services;
using JalleTro;
using Control = System.Windows.Controls.Control;
using HelpNavigator = System.Windows.Forms.HelpNavigator;

namespace RalbeTro.Controls.Design
{
	public partial class SchematicReduxView : System.Windows.Controls.UserControl
	{
		private readonly string _helpdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");

		public SchematicReduxView()
		{
			InitializeComponent();
		}

		private void HelpfulTip_OnHyperlinkClicked(object sender, RequestNavigateEventArgs e)
		{
			if (e.Uri.IsAbsoluteUri)
			{
				Utils.Browser.Launch(e.Uri.AbsoluteUri);
			}
			else
			{
				// The help file sits in the Help folder beside the application. The grid version
				// is used when peak shaving is enabled, and the general one otherwise.
				var filename = Path.Combine(_helpdir,
					StaticBrinotiaBase.ModuleManager.PeakShaving ? "BRINOTIA Grid.chm" : "BRINOTIA.chm");
				System.Windows.Forms.Help.ShowHelp(null, filename, HelpNavigator.KeywordIndex, e.Uri.OriginalString);
			}
			e.Handled = true;
		}

		private void BrinotiaLogo_OnClick(object sender, RoutedEventArgs e)
		{
			Utils.Browser.Launch("http://www.vendor-site.example");
		}
	}
}
