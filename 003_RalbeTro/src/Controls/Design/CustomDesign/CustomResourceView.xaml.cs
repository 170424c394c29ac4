using System.Windows.Controls;

namespace RalbeTro.Controls.Design.CustomDesign
{
    /// <summary>
    /// Lógica de interacción para CustomResourceView.xaml
    /// </summary>
	public partial class CustomResourceView : UserControl
	{
		/// <summary>
		/// Code-behind only; all behaviour is in the XAML.
		/// </summary>
		public CustomResourceView()
		{
			this.InitializeComponent();
		}
	}
}
