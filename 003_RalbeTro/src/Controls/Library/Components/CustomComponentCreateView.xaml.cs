/*
 * Code-behind for the custom component create view. The Component dependency property forwards
 * each new value into the CustomComponentCreateViewModel held in DataContext. The tab strip
 * returns to its first tab whenever visibility changes.
 */
using BelviNia.Model.Components;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Library.Components
{
    public partial class CustomComponentCreateView : UserControl
    {
        /// <summary>
        /// Yields null when DataContext is not a CustomComponentCreateViewModel.
        /// </summary>
        private CustomComponentCreateViewModel ViewModel
        {
            get
            {
                return DataContext as CustomComponentCreateViewModel;
            }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
                DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(CustomComponentCreateView), new PropertyMetadata(false));

        public Custom Component
        {
            get { return (Custom)GetValue(ComponentProperty); }
            set { SetValue(ComponentProperty, value); }
        }

        public static readonly DependencyProperty ComponentProperty =
                DependencyProperty.Register("Component", typeof(Component), typeof(CustomComponentCreateView), new PropertyMetadata(null, new PropertyChangedCallback(OnComponentChanged)));

        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            CustomComponentCreateView view = (CustomComponentCreateView)sender;
            // DataContext must already hold a CustomComponentCreateViewModel when Component
            // changes, because ViewModel is dereferenced directly here.
            view.ViewModel.Custom = view.Component;
        }

        public CustomComponentCreateView()
        {
            InitializeComponent();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Every visibility change, whether showing or hiding, resets Tabs to its first tab.
            Tabs.SelectedIndex = 0;
        }
    }
}
