/*
 * HTML token kinds: tag starts and ends, equal sign, name, atom, text, comment, EOF.
 */
namespace RalbeTro.Utils
{
	internal enum HtmlTokenType
	{
		OpeningTagStart,
		ClosingTagStart,
		TagEnd,
		EmptyTagEnd,
		EqualSign,
		Name,
		Atom,
		Text,
		Comment,
		EOF
	}
}
