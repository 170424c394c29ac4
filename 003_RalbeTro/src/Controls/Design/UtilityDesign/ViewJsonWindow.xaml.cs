/*
 * Window exposing a Json string as a WPF dependency property, null by default, for its XAML to
 * show; the constructor only loads the markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using ObvoMex.Model;
using Newtonsoft.Json;

namespace RalbeTro.Controls.Design.UtilityDesign
{
    /// <summary>
    /// Interaction logic for ViewJsonWindow.xaml
    /// </summary>
    public partial class ViewJsonWindow : Window
    {
        public string Json
        {
            get => (string)GetValue(JsonProperty);
            set => SetValue(JsonProperty, value);
        }

        /// <summary>
        /// Bindings write through SetValue directly, skipping the CLR wrapper above, so the wrapper
        /// must stay logic-free.
        /// </summary>
        public static readonly DependencyProperty JsonProperty =
            DependencyProperty.Register(nameof(Json), typeof(string), typeof(ViewJsonWindow), new PropertyMetadata(null));

        public ViewJsonWindow()
        {
            InitializeComponent();
        }

    }
}
