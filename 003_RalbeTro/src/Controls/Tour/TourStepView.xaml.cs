/*
 * Code-behind for a tour tip whose Message is a dependency property, so it can be bound or set in
 * code; TourView sets it before measuring the tip.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Tour
{
    /// <summary>
    /// Interaction logic for TourStepView.xaml
    /// </summary>
    public partial class TourStepView : UserControl
    {
        public TourStepView()
        {
            InitializeComponent();
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        /// <summary>
        /// Registered with a null default, so the tip shows no text until a message is set.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(TourStepView), new PropertyMetadata(default(string)));
    }
}
