/*
 * WPF user control that builds its own HydrokineticComponentCreateViewModel as DataContext and
 * forwards the component given through the Item dependency property into that view model.
 * IsReadOnly is a bool dependency property that defaults to false, for the XAML to bind. When Item
 * changes, the static callback casts the new value to Hydrokinetic, so a Component of any other
 * type reaches the view model as null.
 */
using BelviNia.Model.Components;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for HydrokineticComponentCreateView.xaml
    /// </summary>
    public partial class HydrokineticComponentCreateView : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty =
           DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(HydrokineticComponentCreateView),
               new PropertyMetadata(false));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(Component), typeof(HydrokineticComponentCreateView),
                new PropertyMetadata(null, OnComponentChanged));

        public Component Item
        {
            get => (Component)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        /// <summary>
        /// Relies on DataContext still being the view model created in the constructor.
        /// </summary>
        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var view = (sender as HydrokineticComponentCreateView);
            (view.DataContext as HydrokineticComponentCreateViewModel).Hydrokinetic = view.Item as Hydrokinetic;
        }

        public HydrokineticComponentCreateView()
        {
            this.InitializeComponent();
            DataContext = new HydrokineticComponentCreateViewModel();
        }
    }
}
