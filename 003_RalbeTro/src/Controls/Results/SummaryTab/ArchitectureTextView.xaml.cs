/*
 * Control that accepts a collection of ArchitectureSummary items through a dependency property, so
 * a data binding in the parent's XAML can supply the collection.
 */
using SelnoVel;
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Results.SummaryTab
{
    /// <summary>
    /// Interaction logic for ArchitectureTextView.xaml
    /// </summary>
    public partial class ArchitectureTextView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the property reads as null until a value is assigned or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty ArchitectureValuesProperty =
            DependencyProperty.Register(
                "ArchitectureValues",
                typeof(System.Collections.ObjectModel.ObservableCollection<ArchitectureSummary>),
                typeof(ArchitectureTextView));

        public System.Collections.ObjectModel.ObservableCollection<ArchitectureSummary> ArchitectureValues
        {
            // The cast is safe because registration limits the stored value to this collection
            // type or null.
            get { return (System.Collections.ObjectModel.ObservableCollection<ArchitectureSummary>)this.GetValue(ArchitectureValuesProperty); }
            set { this.SetValue(ArchitectureValuesProperty, value); }
        }

        public ArchitectureTextView()
        {
            this.InitializeComponent();
        }
    }
}
