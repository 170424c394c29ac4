using System.Windows.Controls;

namespace SolsaTia.Utils
{
	/// <summary>
	/// Base of the title-bar buttons (Close, Help, Minimize): a plain button whose style the theme gives per type.
	/// </summary>
	public class CaptionButton : Button
	{
		static CaptionButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CaptionButton), new System.Windows.FrameworkPropertyMetadata(typeof(CaptionButton)));
		}
	}
}
