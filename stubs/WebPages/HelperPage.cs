// Stand-in for System.Web.WebPages.HelperPage (ASP.NET Web Pages, System.Web.WebPages.dll): the base
// of RazorGenerator helper classes, with the static writers their generated @helper methods call.
using System;
using System.Globalization;
using System.IO;

namespace System.Web.WebPages
{
    public abstract class HelperPage
    {
        /// <summary>Writes content HTML-encoded, unless it is already HTML (IHtmlString).</summary>
        public static void WriteTo(TextWriter writer, object content)
        {
            if (content == null)
            {
                return;
            }
            var html = content as IHtmlString;
            if (html != null)
            {
                var helperResult = html as HelperResult;
                if (helperResult != null)
                {
                    helperResult.WriteTo(writer);
                }
                else
                {
                    writer.Write(html.ToHtmlString());
                }
                return;
            }
            writer.Write(HttpUtility.HtmlEncode(Convert.ToString(content, CultureInfo.CurrentCulture)));
        }

        public static void WriteTo(TextWriter writer, HelperResult content)
        {
            if (content != null)
            {
                content.WriteTo(writer);
            }
        }

        /// <summary>Writes content as it is, without encoding.</summary>
        public static void WriteLiteralTo(TextWriter writer, object content)
        {
            if (content != null)
            {
                writer.Write(Convert.ToString(content, CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Writes an attribute: prefix (e.g. <c> id="</c>), its values and suffix. Null and false
        /// values are left out, true writes the attribute name; with values given but none left, the
        /// whole attribute is left out.
        /// </summary>
        public static void WriteAttributeTo(TextWriter writer, string name, PositionTagged<string> prefix, PositionTagged<string> suffix, params AttributeValue[] values)
        {
            if (values == null || values.Length == 0)
            {
                writer.Write(prefix.Value);
                writer.Write(suffix.Value);
                return;
            }
            var first = true;
            foreach (var attributeValue in values)
            {
                var value = attributeValue.Value.Value;
                if (value == null || (value is bool && !(bool)value))
                {
                    continue;
                }
                if (value is bool)
                {
                    value = name;
                }
                writer.Write(first ? prefix.Value : attributeValue.Prefix.Value);
                first = false;
                if (attributeValue.Literal)
                {
                    WriteLiteralTo(writer, value);
                }
                else
                {
                    WriteTo(writer, value);
                }
            }
            if (!first)
            {
                writer.Write(suffix.Value);
            }
        }
    }
}
