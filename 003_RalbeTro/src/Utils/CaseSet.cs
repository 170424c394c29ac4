using System.Collections.ObjectModel;

namespace RalbeTro.Utils
{
	/// <summary>
	/// The cases of a switch converter, filled in place (ISwitchConverter.Cases has no setter).
	/// </summary>
	public class CaseSet : Collection<ICase>
	{
	}
}
