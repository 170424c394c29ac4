using System;

namespace BelviNia.Utils
{
	/// <summary>
	/// This is a type corresponding to F#, Haskell, and F* unit type.
	/// </summary>
	public struct Unit : IEquatable<Unit>
	{
		/// <summary>
		/// All Unit values are equal, so every comparison returns true and the hash is constant.
		/// </summary>
		public static readonly Unit Default = default(Unit);

		public override int GetHashCode()
		{
			return 0;
		}

		public override bool Equals(object obj)
		{
			return obj is Unit;
		}

		public override string ToString()
		{
			return "()";
		}

		public bool Equals(Unit other)
		{
			return true;
		}

		public static bool operator ==(Unit lhs, Unit rhs)
		{
			return true;
		}

		public static bool operator !=(Unit lhs, Unit rhs)
		{
			return false;
		}
	}
}
