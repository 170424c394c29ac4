/*
 * Code-behind for the PV intro step: it loads its XAML and routes hyperlink clicks through
 * AdService.
 */
using BelviNia.Services;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace RalbeTro.Controls.PvWizards.Step
{
    public partial class PvIntroStepView : UserControl
    {
        public PvIntroStepView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "pv");
            // Marking the event handled stops WPF's default navigation for the link.
            e.Handled = true;
        }
    }
}
