/*
 * A control hands out and takes back an IViewStateItem holding its view state.
 */
namespace RalbeTro.Controls.ViewStates
{
	public interface ISaveViewState
	{
		void SetViewState(IViewStateItem state);
		IViewStateItem GetViewState();
	}
}
