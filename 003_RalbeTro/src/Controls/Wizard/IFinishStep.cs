/*
 * Internal contract for a wizard step that exposes a Finish action.
 */
namespace RalbeTro.Controls.Wizard
{
	internal interface IFinishStep
	{
		void Finish();
	}
}
