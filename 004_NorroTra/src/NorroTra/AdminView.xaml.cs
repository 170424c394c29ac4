namespace NorroTra
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class AdminView : UserControl
    {
        public AdminView()
        {
            InitializeComponent();

            // Overrides the tooltip duration for every DependencyObject in the process; a second
            // override on the same type throws, and is skipped since the duration is already overridden.
            try
            {
                ToolTipService.ShowDurationProperty.OverrideMetadata(
                    typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
