/*
 * A WPF value converter holding a case set, a fallback Default, and a TypeMode flag.
 */
using System.Windows.Data;

namespace RalbeTro.Utils
{
	public interface ISwitchConverter : IValueConverter
	{
		CaseSet Cases { get; }
		object Default { get; set; }
		bool TypeMode { get; set; }
	}
}
