/*
 * Caption button that only registers its own default style key and adds no click behavior.
 */
using System.Windows;

namespace SolsaTia.Utils
{
	public class HelpButton : CaptionButton
	{
		static HelpButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HelpButton), new FrameworkPropertyMetadata(typeof(HelpButton)));
		}
	}
}
