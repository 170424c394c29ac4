/*
 * Caption button that closes its containing window after the base click handling.
 */
using System.Windows;

namespace SolsaTia.Utils
{
	public class CloseButton : CaptionButton
	{
		static CloseButton()
		{
			// Looks up a style keyed to CloseButton instead of the inherited one.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseButton), new FrameworkPropertyMetadata(typeof(CloseButton)));
		}

		protected override void OnClick()
		{
			base.OnClick();
			SystemCommands.CloseWindow(Window.GetWindow(this));
		}
	}
}
