/*
 * Routes hyperlink clicks in the load step view through the ad service's redirect helper instead
 * of the default navigation, tagging each with a fixed source label.
 */
using RalbeTro.Controls.Design.Load;
using RalbeTro.Controls.Wizard;
using BelviNia.Model.LoadFancy;
using BelviNia.Services;
using JalleTro;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using BelviNia.Model.Loads;

namespace RalbeTro.Controls.GridWizard.Step
{
    /// <summary>
    /// Interaction logic for LoadStepView.xaml
    /// </summary>
    public partial class LoadStepView : UserControl
    {
        public LoadStepView()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            AdService.HyperlinkRedirect(e.Uri.AbsoluteUri, "openei");
            // Marking the event handled stops WPF from also navigating to the link itself.
            e.Handled = true;
        }
    }
}
