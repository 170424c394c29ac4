/*
 * Code-behind for the summary cost table control. It exposes the Component to summarize and two
 * display flags as dependency properties, so a parent view can bind them. The constructor only
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model.Components;

namespace RalbeTro.Controls.Design.Optimization
{
    /// <summary>
    /// Interaction logic for SummaryCostTableView.xaml
    /// </summary>
    public partial class SummaryCostTableView : UserControl
    {
        /// <summary>
        /// Defaults to null, so the property reads null until a parent sets or binds a Component.
        /// </summary>
        public static readonly DependencyProperty ComponentProperty =
            DependencyProperty.Register(
                nameof(Component), 
                typeof(Component), 
                typeof(SummaryCostTableView), 
                new PropertyMetadata(null)
                );
       
        public Component Component
        {
            get { return (Component) GetValue(ComponentProperty); }
            set { SetValue(ComponentProperty, value); }
        }

        /// <summary>
        /// Both flags default to false and use UIPropertyMetadata, while Component uses plain
        /// PropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty LibraryModeProperty = DependencyProperty.Register(
            nameof(LibraryMode),
            typeof(bool),
            typeof(SummaryCostTableView),
            new UIPropertyMetadata(false));

        public bool LibraryMode
        {
            get { return (bool)GetValue(LibraryModeProperty); }
            set { SetValue(LibraryModeProperty, value); }
        }

        public static readonly DependencyProperty QuantityHideProperty = DependencyProperty.Register(
            nameof(QuantityHide),
            typeof(bool),
            typeof(SummaryCostTableView),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Bindings write the dependency property directly and skip this wrapper, so code added to
        /// its setter would not run when the value comes from XAML.
        /// </summary>
        public bool QuantityHide
        {
            get { return (bool)GetValue(QuantityHideProperty); }
            set { SetValue(QuantityHideProperty, value); }
        }

        public SummaryCostTableView()
        {
            InitializeComponent();
        }
    }
}
