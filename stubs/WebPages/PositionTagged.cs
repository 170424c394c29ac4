// Stand-in for System.Web.WebPages.PositionTagged<T> (ASP.NET Web Pages, System.Web.WebPages.dll):
// a value with the position it had in the Razor source; Razor output builds it from Tuple.Create(value, position).
using System;

namespace System.Web.WebPages
{
    public class PositionTagged<T>
    {
        public PositionTagged(T value, int offset)
        {
            Position = offset;
            Value = value;
        }

        public int Position { get; }

        public T Value { get; }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }

        public static implicit operator PositionTagged<T>(Tuple<T, int> value)
        {
            return new PositionTagged<T>(value.Item1, value.Item2);
        }
    }
}
