/*
 * Exposes a single NavigateCommand that navigation controls can bind to.
 */
using System.Windows.Input;

namespace RalbeTro.Elegant.Control
{
	public interface INavigation
	{
		ICommand NavigateCommand { get; }
	}
}
