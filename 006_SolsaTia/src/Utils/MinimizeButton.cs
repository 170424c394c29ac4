/*
 * Caption button that minimizes its containing window after the base click handling.
 */
using System.Windows;

namespace SolsaTia.Utils
{
	public class MinimizeButton : CaptionButton
	{
		static MinimizeButton()
		{
			// Looks up a style keyed to MinimizeButton instead of the inherited one.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MinimizeButton), new FrameworkPropertyMetadata(typeof(MinimizeButton)));
		}

		protected override void OnClick()
		{
			base.OnClick();
			SystemCommands.MinimizeWindow(Window.GetWindow(this));
		}
	}
}
