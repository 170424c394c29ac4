/*
 * Code-behind for a WPF user control whose settings are all dependency properties, so markup,
 * styles and bindings can set them. For each of four sides (right, left, up, down) there are three
 * arrow flags named Out, In and Bi plus a brush. It also has four text lines, format strings for
 * three of them, a count, a command with its parameter, an icon, an active flag and a row height.
 * The class itself reacts only to Error, whose change callback restyles the drop shadow of the
 * SchematicButton element created in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace RalbeTro.Utils
{
    public partial class SchematicComponentView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the markup half of this partial class and creates named
        /// elements such as SchematicButton, so it must run before anything touches them.
        /// </summary>
        public SchematicComponentView()
        {
            InitializeComponent();
        }

        #region ArrowRightOut Property

        /// <summary>
        /// Like every wrapper here, the getter and setter only forward to GetValue and SetValue:
        /// XAML and bindings write the dependency property directly and would bypass any extra
        /// logic placed in the wrapper.
        /// </summary>
        public bool ArrowRightOut
        {
            // The unboxing cast can't fail, because SetValue rejects values that are not bool and
            // the default is false.
            get { return (bool)GetValue(ArrowRightOutProperty); }
            set { SetValue(ArrowRightOutProperty, value); }
        }

        /// <summary>
        /// The name passed to Register must equal the CLR property name, since bindings and XAML
        /// look the property up by that string; the default false leaves the flag off until a
        /// caller sets it.
        /// </summary>
        public static readonly DependencyProperty ArrowRightOutProperty =
            DependencyProperty.Register("ArrowRightOut", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowRightIn Property

        /// <summary>
        /// Out, In and Bi are separate flags; nothing in this class keeps more than one of them
        /// from being true for the same side.
        /// </summary>
        public bool ArrowRightIn
        {
            get { return (bool)GetValue(ArrowRightInProperty); }
            set { SetValue(ArrowRightInProperty, value); }
        }

        public static readonly DependencyProperty ArrowRightInProperty =
            DependencyProperty.Register("ArrowRightIn", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowRightBi Property

        public bool ArrowRightBi
        {
            get { return (bool)GetValue(ArrowRightBiProperty); }
            set { SetValue(ArrowRightBiProperty, value); }
        }

        public static readonly DependencyProperty ArrowRightBiProperty =
            DependencyProperty.Register("ArrowRightBi", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowRightBrush Property

        /// <summary>
        /// Brush is a reference type, so SetValue accepts null and the getter then returns null
        /// rather than the Black default.
        /// </summary>
        public Brush ArrowRightBrush
        {
            get { return (Brush)GetValue(ArrowRightBrushProperty); }
            set { SetValue(ArrowRightBrushProperty, value); }
        }

        /// <summary>
        /// One default Brush instance is shared by every control of this type; the predefined
        /// Brushes members are frozen, so no control can change it for the others.
        /// </summary>
        public static readonly DependencyProperty ArrowRightBrushProperty =
            DependencyProperty.Register("ArrowRightBrush", typeof(Brush), typeof(SchematicComponentView),
                new PropertyMetadata(Brushes.Black));

        #endregion

        #region ArrowLeftOut Property

        /// <summary>
        /// The left side repeats the right side's three flags with the same false defaults.
        /// </summary>
        public bool ArrowLeftOut
        {
            get { return (bool)GetValue(ArrowLeftOutProperty); }
            set { SetValue(ArrowLeftOutProperty, value); }
        }

        public static readonly DependencyProperty ArrowLeftOutProperty =
            DependencyProperty.Register("ArrowLeftOut", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowLeftIn Property

        public bool ArrowLeftIn
        {
            get { return (bool)GetValue(ArrowLeftInProperty); }
            set { SetValue(ArrowLeftInProperty, value); }
        }

        public static readonly DependencyProperty ArrowLeftInProperty =
            DependencyProperty.Register("ArrowLeftIn", typeof(bool), typeof(SchematicComponentView), new PropertyMetadata(false));

        #endregion

        #region ArrowLeftBi Property

        public bool ArrowLeftBi
        {
            get { return (bool)GetValue(ArrowLeftBiProperty); }
            set { SetValue(ArrowLeftBiProperty, value); }
        }

        public static readonly DependencyProperty ArrowLeftBiProperty =
            DependencyProperty.Register("ArrowLeftBi", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowLeftBrush Property

        public Brush ArrowLeftBrush
        {
            get { return (Brush)GetValue(ArrowLeftBrushProperty); }
            set { SetValue(ArrowLeftBrushProperty, value); }
        }

        public static readonly DependencyProperty ArrowLeftBrushProperty =
            DependencyProperty.Register("ArrowLeftBrush", typeof(Brush), typeof(SchematicComponentView),
                new PropertyMetadata(Brushes.Black));

        #endregion

        #region ArrowUpOut Property

        public bool ArrowUpOut
        {
            get { return (bool)GetValue(ArrowUpOutProperty); }
            set { SetValue(ArrowUpOutProperty, value); }
        }

        public static readonly DependencyProperty ArrowUpOutProperty =
            DependencyProperty.Register("ArrowUpOut", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowUpIn Property

        public bool ArrowUpIn
        {
            get { return (bool)GetValue(ArrowUpInProperty); }
            set { SetValue(ArrowUpInProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ArrowUpIn.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ArrowUpInProperty =
            DependencyProperty.Register("ArrowUpIn", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowUpBi Property

        public bool ArrowUpBi
        {
            get { return (bool)GetValue(ArrowUpBiProperty); }
            set { SetValue(ArrowUpBiProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ArrowUpBi.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ArrowUpBiProperty =
            DependencyProperty.Register("ArrowUpBi", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowUpBrush Property

        public Brush ArrowUpBrush
        {
            get { return (Brush)GetValue(ArrowUpBrushProperty); }
            set { SetValue(ArrowUpBrushProperty, value); }
        }

        /// <summary>
        /// Up and down default to DarkRed, unlike left and right: an instance that sets no brush
        /// reads Black from ArrowLeftBrush and ArrowRightBrush but DarkRed from ArrowUpBrush and
        /// ArrowDownBrush.
        /// </summary>
        public static readonly DependencyProperty ArrowUpBrushProperty =
            DependencyProperty.Register("ArrowUpBrush", typeof(Brush), typeof(SchematicComponentView),
                new PropertyMetadata(Brushes.DarkRed));

        #endregion

        #region ArrowDownOut Property

        /// <summary>
        /// The down side has the same three independent flags as the other sides, each defaulting
        /// to false.
        /// </summary>
        public bool ArrowDownOut
        {
            get { return (bool)GetValue(ArrowDownOutProperty); }
            set { SetValue(ArrowDownOutProperty, value); }
        }

        public static readonly DependencyProperty ArrowDownOutProperty =
            DependencyProperty.Register("ArrowDownOut", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowDownIn Property

        public bool ArrowDownIn
        {
            get { return (bool)GetValue(ArrowDownInProperty); }
            set { SetValue(ArrowDownInProperty, value); }
        }

        public static readonly DependencyProperty ArrowDownInProperty =
            DependencyProperty.Register("ArrowDownIn", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowDownBi Property

        public bool ArrowDownBi
        {
            get { return (bool)GetValue(ArrowDownBiProperty); }
            set { SetValue(ArrowDownBiProperty, value); }
        }

        public static readonly DependencyProperty ArrowDownBiProperty =
            DependencyProperty.Register("ArrowDownBi", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region ArrowDownBrush Property

        public Brush ArrowDownBrush
        {
            get { return (Brush)GetValue(ArrowDownBrushProperty); }
            set { SetValue(ArrowDownBrushProperty, value); }
        }

        public static readonly DependencyProperty ArrowDownBrushProperty =
            DependencyProperty.Register("ArrowDownBrush", typeof(Brush), typeof(SchematicComponentView),
                new PropertyMetadata(Brushes.DarkRed));

        #endregion

        #region Count Property

        /// <summary>
        /// Count is a string, not a number, so the value is stored as given with no numeric check;
        /// its default is null.
        /// </summary>
        public string Count
        {
            get { return (string)this.GetValue(CountProperty); }
            set { this.SetValue(CountProperty, value); }
        }

        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Error Property

        /// <summary>
        /// Change callback for Error; WPF calls it only when the effective value changes, so a
        /// control that keeps the default false never runs it and the shadow keeps whatever the
        /// markup set.
        /// </summary>
        private static void ErrorStatusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // The as-cast with a null check returns quietly for any sender that is not this
            // control or a subclass.
            var c = sender as SchematicComponentView;
            if (c == null) return;
            // SchematicButton must carry a DropShadowEffect: the ! after d only silences the
            // compiler's null warning and adds no check, so any other effect, or none, makes the
            // next line throw.
            var d = c.SchematicButton.Effect as DropShadowEffect;
            // NewValue unboxes to bool because the property is registered as bool; true gives a
            // red shadow, false a black one.
            d!.Color = (bool) args.NewValue ? Colors.Red : Colors.Black;
            // The blur follows the same flag: turning Error on sets radius 8, turning it off sets
            // 4.
            d.BlurRadius = (bool) args.NewValue ? 8 : 4;
        }

        /// <summary>
        /// Setting Error to the value it already has does not call ErrorStatusChanged again.
        /// </summary>
        public bool Error
        {
            get { return (bool)GetValue(ErrorProperty); }
            set { SetValue(ErrorProperty, value); }
        }

        /// <summary>
        /// The metadata wires in the callback along with the false default; the callback is static,
        /// so it receives the control as its sender.
        /// </summary>
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register("Error", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false, ErrorStatusChanged));

        #endregion

        #region Line0 Property

        /// <summary>
        /// Line0 has no matching StringFormat property, unlike Line1, Line2 and Line3.
        /// </summary>
        public string Line0
        {
            get { return (string)this.GetValue(Line0Property); }
            set { this.SetValue(Line0Property, value); }
        }

        public static readonly DependencyProperty Line0Property =
            DependencyProperty.Register("Line0", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Line1 Property

        public string Line1
        {
            get { return (string)this.GetValue(Line1Property); }
            set { this.SetValue(Line1Property, value); }
        }

        public static readonly DependencyProperty Line1Property =
            DependencyProperty.Register("Line1", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Line1StringFormat Property

        /// <summary>
        /// The format string is stored next to Line1, but this class never combines the two; its
        /// default is null.
        /// </summary>
        public string Line1StringFormat
        {
            get { return (string)this.GetValue(Line1StringFormatProperty); }
            set { this.SetValue(Line1StringFormatProperty, value); }
        }

        public static readonly DependencyProperty Line1StringFormatProperty =
            DependencyProperty.Register("Line1StringFormat", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Line2 Property

        public string Line2
        {
            get { return (string)this.GetValue(Line2Property); }
            set { this.SetValue(Line2Property, value); }
        }

        public static readonly DependencyProperty Line2Property =
            DependencyProperty.Register("Line2", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));
        #endregion

        #region Line2StringFormat Property

        public string Line2StringFormat
        {
            get { return (string)this.GetValue(Line2StringFormatProperty); }
            set { this.SetValue(Line2StringFormatProperty, value); }
        }

        public static readonly DependencyProperty Line2StringFormatProperty =
            DependencyProperty.Register("Line2StringFormat", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Line3StringFormat Property

        /// <summary>
        /// Static fields initialize in textual order, and each registration is independent, so
        /// declaring Line3StringFormat before Line3 has no effect.
        /// </summary>
        public string Line3StringFormat
        {
            get { return (string)this.GetValue(Line3StringFormatProperty); }
            set { this.SetValue(Line3StringFormatProperty, value); }
        }

        public static readonly DependencyProperty Line3StringFormatProperty =
            DependencyProperty.Register("Line3StringFormat", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Line3 Property

        public string Line3
        {
            get { return (string)this.GetValue(Line3Property); }
            set { this.SetValue(Line3Property, value); }
        }

        public static readonly DependencyProperty Line3Property =
            DependencyProperty.Register("Line3", typeof(string), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Command Property

        /// <summary>
        /// The control stores the command for binding but does not execute it anywhere in this
        /// class; its default is null.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)this.GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(SchematicComponentView), new PropertyMetadata(null));
        #endregion

        #region CommandParameter Property
        /// <summary>
        /// Typed as object, so SetValue accepts any value, including null, which is also the
        /// default.
        /// </summary>
        public object CommandParameter
        {
            get { return this.GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Icon Property

        /// <summary>
        /// Registered as VisualBrush rather than Brush, so SetValue rejects other brush kinds such
        /// as a SolidColorBrush.
        /// </summary>
        public VisualBrush Icon
        {
            get { return (VisualBrush)this.GetValue(IconProperty); }
            set { this.SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(VisualBrush), typeof(SchematicComponentView), new PropertyMetadata(null));

        #endregion

        #region Active Property

        /// <summary>
        /// Active has no change callback; it only holds a value, false by default, for markup or
        /// bindings to read.
        /// </summary>
        public bool Active
        {
            get { return (bool)this.GetValue(ActiveProperty); }
            set { this.SetValue(ActiveProperty, value); }
        }

        public static readonly DependencyProperty ActiveProperty =
            DependencyProperty.Register("Active", typeof(bool), typeof(SchematicComponentView),
                new PropertyMetadata(false));

        #endregion

        #region Row0Height Property

        /// <summary>
        /// GridLength is a struct, so each read returns a copy, and changing the height means
        /// assigning a new GridLength.
        /// </summary>
        public GridLength Row0Height
        {
            get { return (GridLength)this.GetValue(Row0HeightProperty); }
            set { this.SetValue(Row0HeightProperty, value); }
        }

        /// <summary>
        /// The default is one star, the same as writing * in XAML.
        /// </summary>
        public static readonly DependencyProperty Row0HeightProperty =
            DependencyProperty.Register("Row0Height", typeof(GridLength), typeof(SchematicComponentView),
                new PropertyMetadata(new GridLength(1, GridUnitType.Star)));

        #endregion
    }
}
