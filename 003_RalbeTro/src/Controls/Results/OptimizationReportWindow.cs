/*
 * Chooses the window icon from the active module before the XAML is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BelviNia.Model;

namespace RalbeTro.Controls.Results {
    /// <summary>
    /// Interaction logic for OptimizationReportWindow.xaml.
    /// </summary>
    public partial class OptimizationReportWindow : Window {
        public OptimizationReportWindow() {
            Uri uriIcon;
            // PeakShaving wins over FrontOfTheMeter when both are set; with neither set, the Pro
            // icon is used.
            if (StaticBrinotiaBase.ModuleManager.PeakShaving) {
                uriIcon = new Uri("pack://application:,,,/Images/PeakShave.ico", UriKind.RelativeOrAbsolute);
            } else if (StaticBrinotiaBase.ModuleManager.FrontOfTheMeter) {
                uriIcon = new Uri("pack://application:,,,/Images/BrinotiaFront.ico", UriKind.RelativeOrAbsolute);
            } else {
                uriIcon = new Uri("pack://application:,,,/Images/Pro.ico", UriKind.RelativeOrAbsolute);
            }
            // Each pack URI names a resource in the application's Images folder.
            Icon = BitmapFrame.Create(uriIcon);
            InitializeComponent();
        }
    }
}
