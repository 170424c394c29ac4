/*
 * Code-behind for the electrolyzer create view. Setting the Component dependency property pushes
 * the new Electrolyzer into the ElectrolyzerCreateViewModel found in DataContext, which then
 * refreshes its bindings. IsReadOnly is a plain bool dependency property that defaults to false
 * and has no change callback.
 */
using BelviNia.Model.Components;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    public partial class ElectrolyzerCreateView : UserControl
    {
        private ElectrolyzerCreateViewModel ViewModel
        {
            get
            {
                // Yields null when DataContext is not an ElectrolyzerCreateViewModel.
                return DataContext as ElectrolyzerCreateViewModel;
            }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
                DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ElectrolyzerCreateView), new PropertyMetadata(false));

        public Electrolyzer Component
        {
            get { return (Electrolyzer)GetValue(ComponentProperty); }
            set { SetValue(ComponentProperty, value); }
        }

        public static readonly DependencyProperty ComponentProperty =
                DependencyProperty.Register("Component", typeof(Electrolyzer), typeof(ElectrolyzerCreateView), new PropertyMetadata(null, new PropertyChangedCallback(OnComponentChanged)));

        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            ElectrolyzerCreateView view = (ElectrolyzerCreateView)sender;
            // DataContext must already be an ElectrolyzerCreateViewModel, since ViewModel is
            // dereferenced here without a check.
            view.ViewModel.Electrolyzer = view.Component;
        }

        public ElectrolyzerCreateView()
        {
            InitializeComponent();
        }
    }
}
