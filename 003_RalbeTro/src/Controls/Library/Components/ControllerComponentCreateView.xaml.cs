/*
 * Code-behind of a view for editing a Controller. Setting Item passes the controller to the view's
 * own ControllerComponentCreateViewModel, which the XAML reaches through the ViewModel property.
 * Each instance gets a fresh view model in its constructor, and the tab control returns to its
 * first tab whenever the visibility handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.Utility;

namespace RalbeTro.Controls.Library.Components
{
    /// <summary>
    /// Interaction logic for ControllerComponentCreateView.xaml
    /// </summary>
    public partial class ControllerComponentCreateView : UserControl
    {
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ControllerComponentCreateView), new PropertyMetadata(false));

        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register("Item", typeof(Controller), typeof(ControllerComponentCreateView), new PropertyMetadata(null, OnComponentChanged));

        /// <summary>
        /// Each view creates its own default view model unless one is set.
        /// </summary>
        internal static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(ControllerComponentCreateViewModel), typeof(ControllerComponentCreateView), new PropertyMetadata(new ControllerComponentCreateViewModel()));

        public ControllerComponentCreateView()
        {
            // Set before InitializeComponent so that bindings created while the XAML loads already
            // find this instance, and SetCurrentValue leaves in effect any binding later placed on
            // ViewModel.
            SetCurrentValue(ViewModelProperty, new ControllerComponentCreateViewModel());
            InitializeComponent();
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public Controller Item
        {
            get => (Controller)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        #region Properties       

        public ControllerComponentCreateViewModel ViewModel
        {
            get => (ControllerComponentCreateViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        #endregion Properties      

        private static void OnComponentChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ControllerComponentCreateView view = (ControllerComponentCreateView)sender;
            // A view model assigned to ViewModel after Item was set does not receive the
            // controller until Item changes again.
            view.ViewModel.Controller = view.Item;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on each visibility change, whether the view is being shown or hidden, so the
            // view always reopens on the first tab.
            Tabs.SelectedIndex = 0;
        }
    }
}
