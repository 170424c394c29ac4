/*
 * Window exposing a bindable Text dependency property, null by default, and set as its own
 * DataContext so bindings in its markup resolve against it.
 */
using System.Windows;

namespace NorroTra
{
	/// <summary>
	/// Interaction logic for LogWindow.xaml
	/// </summary>
	public partial class LogWindow
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(LogWindow), new PropertyMetadata(null));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public LogWindow()
		{
			InitializeComponent();
			DataContext = this;
		}
	}
}
