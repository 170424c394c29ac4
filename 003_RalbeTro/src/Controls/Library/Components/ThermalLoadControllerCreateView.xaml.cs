/*
 * WPF user control that passes the ThermalLoadController set through its Component dependency
 * property into ThermalLoadControllerCreateViewModel. The constructor leaves DataContext alone, so
 * the view model has to come from a DataContext set elsewhere before Component is assigned.
 */
using BelviNia.Model.Components;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    public partial class ThermalLoadControllerCreateView : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty =
          DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ThermalLoadControllerCreateView),
              new PropertyMetadata(false));

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public static readonly DependencyProperty ComponentProperty =
            DependencyProperty.Register("Component", typeof(ThermalLoadController), typeof(ThermalLoadControllerCreateView),
                new PropertyMetadata(null, OnComponentChanged));

        public ThermalLoadController Component
        {
            get => (ThermalLoadController)GetValue(ComponentProperty);
            set => SetValue(ComponentProperty, value);
        }
        /// <summary>
        /// Yields null when DataContext is unset or holds an object of another type.
        /// </summary>
        private ThermalLoadControllerCreateViewModel ViewModel => DataContext as ThermalLoadControllerCreateViewModel;

        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var view = (ThermalLoadControllerCreateView)sender;
            // The typed dependency property already holds a ThermalLoadController or null, so no
            // cast is needed here.
            view.ViewModel.ThermalLoadController = view.Component;
        }

        public ThermalLoadControllerCreateView()
        {
            InitializeComponent();
        }
    }
}
