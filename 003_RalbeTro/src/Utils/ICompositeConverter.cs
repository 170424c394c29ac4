/*
 * Adds a PostConverter and its parameter to a WPF IValueConverter, for chaining a second
 * conversion.
 */
using System.Windows.Data;

namespace RalbeTro.Utils
{
	public interface ICompositeConverter : IValueConverter
	{
		IValueConverter PostConverter { get; set; }
		object PostConverterParameter { get; set; }
	}
}
