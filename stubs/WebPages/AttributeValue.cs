// Stand-in for System.Web.WebPages.AttributeValue (ASP.NET Web Pages, System.Web.WebPages.dll):
// one value of an HTML attribute written by HelperPage.WriteAttributeTo; Razor output builds it from
// Tuple.Create(Tuple.Create(prefix, position), Tuple.Create<object, int>(value, position), literal).
using System;

namespace System.Web.WebPages
{
    public class AttributeValue
    {
        public AttributeValue(PositionTagged<string> prefix, PositionTagged<object> value, bool literal)
        {
            Prefix = prefix;
            Value = value;
            Literal = literal;
        }

        public PositionTagged<string> Prefix { get; }

        public PositionTagged<object> Value { get; }

        /// <summary>True when the value is written as it is, false when it is HTML-encoded.</summary>
        public bool Literal { get; }

        public static implicit operator AttributeValue(Tuple<Tuple<string, int>, Tuple<object, int>, bool> value)
        {
            return new AttributeValue(value.Item1, new PositionTagged<object>(value.Item2.Item1, value.Item2.Item2), value.Item3);
        }

        public static implicit operator AttributeValue(Tuple<Tuple<string, int>, Tuple<string, int>, bool> value)
        {
            return new AttributeValue(value.Item1, new PositionTagged<object>(value.Item2.Item1, value.Item2.Item2), value.Item3);
        }
    }
}
