/*
 * Code-behind for the efficiency table markup. It exposes a bindable TableItems collection so the
 * XAML can show whatever rows a parent assigns or binds.
 */
using BelviNia.Model.Components;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Elegant.Components
{
    /// <summary>
    /// Interaction logic for EfficiencyTableView.xaml
    /// </summary>
    public partial class EfficiencyTableView : UserControl
    {
        public EfficiencyTableView()
        {
            InitializeComponent();
        }

        public ObservableCollection<EfficiencyTableItem> TableItems
        {
            get => (ObservableCollection<EfficiencyTableItem>)GetValue(TableItemsProperty);
            set => SetValue(TableItemsProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so the value stays null until a binding or the setter
        /// supplies a collection. Only replacing the whole collection raises this property's
        /// change; edits inside it rely on ObservableCollection's own notifications.
        /// </summary>
        public static readonly DependencyProperty TableItemsProperty =
            DependencyProperty.Register("TableItems", typeof(ObservableCollection<EfficiencyTableItem>), typeof(EfficiencyTableView));

    }
}
