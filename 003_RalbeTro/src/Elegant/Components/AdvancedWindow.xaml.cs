/*
 * Window whose title-bar icon depends on the module flags in StaticHomerBase.ModuleManager, chosen
 * once in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using BelviNia.Model;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for AdvancedWindow.xaml
    /// </summary>
    public partial class AdvancedWindow : Window
    {
        public AdvancedWindow()
        {
            // PeakShaving is tested first, so when both flags are set the peak-shaving icon wins;
            // with neither set, Pro.ico is used.
            var uri = new Uri(
                StaticHomerBase.ModuleManager.PeakShaving ? "pack://application:,,,/Images/PeakShave.ico" :
                StaticHomerBase.ModuleManager.FrontOfTheMeter ? "pack://application:,,,/Images/HomerFront.ico" :
                "pack://application:,,,/Images/Pro.ico"
                , UriKind.RelativeOrAbsolute);

            this.Icon = BitmapFrame.Create(uri);

            InitializeComponent();
        }
    }
}
