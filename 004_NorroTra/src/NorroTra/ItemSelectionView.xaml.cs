namespace NorroTra
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ItemSelectionView.xaml
	/// </summary>
	public partial class ItemSelectionView : UserControl
	{
		public ItemSelectionView()
		{
			// Loads the XAML layout; without this call the panel shows nothing.
			InitializeComponent();
		}
	}
}
