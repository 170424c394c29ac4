/*
 * Holds the code-behind for two report elements. One is a user control that only loads its XAML.
 * The other is a window that picks its title-bar icon before loading its XAML, using the
 * StaticHomerBase.ModuleManager.PeakShaving flag.
 */
using BelviNia.Model;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace RalbeTro.Elegant.Results
{
    /// <summary>
    /// Interaction logic for OptimizationReportView.xaml
    /// </summary>
    public partial class OptimizationReportView : UserControl
    {
        #region Construction

        public OptimizationReportView()
        {
            InitializeComponent();
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for OptimizationReportWindow.xaml
    /// </summary>
    public partial class OptimizationReportWindow : Window
    {
        #region Construction
        public OptimizationReportWindow()
        {
            // When PeakShaving is true the PeakShave icon is used, otherwise the Pro icon. Both
            // are pack URIs into the application's resources.
            var iconUri = new Uri(StaticHomerBase.ModuleManager.PeakShaving ? "pack://application:,,,/Images/PeakShave.ico" : "pack://application:,,,/Images/Pro.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            InitializeComponent();
        }
        #endregion
    }
}
