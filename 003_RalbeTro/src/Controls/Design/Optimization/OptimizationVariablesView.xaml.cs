/*
 * Declares three bindable flags on the optimization variables control so a parent can set or bind
 * them; the constructor only loads the XAML. Each CLR property is a thin wrapper over
 * GetValue/SetValue. Bindings and styles that target the dependency property skip the wrappers, so
 * setter logic added to a wrapper would not run for them.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalbeTro.Controls.Design.Optimization
{
    /// <summary>
    /// Interaction logic for OptimizationVariablesView.xaml
    /// </summary>
    public partial class OptimizationVariablesView : UserControl
    {
        /// <summary>
        /// Defaults to false. The registered name comes from nameof, so it stays equal to the
        /// wrapper property that XAML resolves.
        /// </summary>
        public static readonly DependencyProperty LibraryModeProperty = DependencyProperty.Register(
            nameof(LibraryMode),
            typeof(bool),
            typeof(OptimizationVariablesView), 
            new UIPropertyMetadata(false));

        /// <summary>
        /// This flag alone defaults to true, so it reads true unless a parent sets or binds it to
        /// false.
        /// </summary>
        public static readonly DependencyProperty OptimizerFeatureProperty = DependencyProperty.Register(
            nameof(OptimizerFeature),
            typeof(bool),
            typeof(OptimizationVariablesView),
            new UIPropertyMetadata(true));
            
        public static readonly DependencyProperty AdvancedInputsRequiredProperty = DependencyProperty.Register(
            nameof(AdvancedInputsRequired),
            typeof(bool),
            typeof(OptimizationVariablesView),
            new UIPropertyMetadata(false));
        
        public bool LibraryMode
        {
            get { return (bool) GetValue(LibraryModeProperty); }
            set { SetValue(LibraryModeProperty, value); }
        }
 
        public bool OptimizerFeature
        {
            get { return (bool) GetValue(OptimizerFeatureProperty); }
            set { SetValue(OptimizerFeatureProperty, value); }
        }

        public bool AdvancedInputsRequired
        {
            get { return (bool) GetValue(AdvancedInputsRequiredProperty); }
            set { SetValue(AdvancedInputsRequiredProperty, value); }
        }

        public OptimizationVariablesView()
        {
            InitializeComponent();
        }
    }
}
