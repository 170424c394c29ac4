/*
 * Code-behind for a check-box control that exposes a decimal Value, a Description and a
 * NumberFormat string as bindable dependency properties.
 */
namespace RalbeTro.Utils
{
    public partial class ValueCheckBox
    {
        /// <summary>
        /// Value binds two-way by default, so a plain binding writes edits back to its source
        /// without Mode=TwoWay. No default is given, so it starts at 0.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ValueProperty = System.Windows.DependencyProperty.Register(
            "Value", typeof(decimal), typeof(ValueCheckBox), new System.Windows.FrameworkPropertyMetadata{ BindsTwoWayByDefault = true});

        public static readonly System.Windows.DependencyProperty DescriptionProperty = System.Windows.DependencyProperty.Register(
            "Description", typeof(string), typeof(ValueCheckBox), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Null by default, as is Description.
        /// </summary>
        public static readonly System.Windows.DependencyProperty NumberFormatProperty = System.Windows.DependencyProperty.Register(
            "NumberFormat", typeof(string), typeof(ValueCheckBox), new System.Windows.PropertyMetadata(null));

        public ValueCheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go through ValueProperty, so bindings and styles on it show up here.
        /// </summary>
        public decimal Value {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Description {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string NumberFormat {
            get => (string)GetValue(NumberFormatProperty);
            set => SetValue(NumberFormatProperty, value);
        }
    }
}
