using System;

namespace RalbeTro.Utils
{
	/// <summary>
	/// Key and Value are plain objects; KeyType is set separately from Key.
	/// </summary>
	public interface ICase
	{
		/// <summary>
		/// The key object in this case
		/// </summary>
		object Key { get; set; }

		/// <summary>
		/// The value object in this case (usually the value to be returned after conversion)
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// The type of the key
		/// </summary>
		Type KeyType { get; set; }
	}
}
