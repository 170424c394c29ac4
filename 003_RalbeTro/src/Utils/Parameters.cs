/*
 * Logical operators And, Or, Not, Nor; And is zero and the default.
 */
namespace RalbeTro.Utils
{
	internal enum Parameters
	{
		And,
		Or,
		Not,
		Nor
	}
}
