/*
 * Holds a tip shown to the user, with severity, text, tooltip, optional help link and action.
 * CreateFromEngineString turns a message with an optional bracketed numeric prefix into an item,
 * taking a preset link and keyword for known codes. CompareTo sorts items by severity, then by
 * text.
 */
using System;
using System.Collections.Generic;

namespace RalbeTro.Utils
{
    public class HelpfulTipItem : IComparable
    {
        public enum Status
        {
            Error,
            Warning,
            Ok
        }

        /// <summary>
        /// A new dictionary is built on every access, so the item returned for a code is a fresh
        /// object and setting its Tip does not change later lookups.
        /// </summary>
        private static Dictionary<int, HelpfulTipItem> HelpfulTipItemDictionary
        {
            get
            {
                return new Dictionary<int, HelpfulTipItem>
                {
                    { 26, new RalbeTro.Utils.HelpfulTipItem { Url = ContextHelp.HelpUtils.HelpUrl + "fuel_curve.html", Keyword = "fuel curve" } },
                    { 15, new RalbeTro.Utils.HelpfulTipItem { Url = ContextHelp.HelpUtils.HelpUrl + "controller_troubleshooting.html", Keyword = "dll_load_failed" } },
                };
            }
        }


        public HelpfulTipItem()
        {
        }

        public HelpfulTipItem(string s)
        {
            Tip = s;
            ToolTip = s;
            Level = Status.Warning;
        }

        public Status Level { get; set; }

        public string Tip { get; set; }

        public string Website { get; set; }

        public string Url { get; set; }

        public string Keyword { get; set; }

        public string ToolTip { get; set; }

        public Action Action { get; set; }

        public string PopupTitle { get; set; }

        private string _popup;

        /// <summary>
        /// An explicit value wins. Otherwise an item with a Keyword has no popup text, and any
        /// other item shows Tip, adding ToolTip only when it differs.
        /// </summary>
        public string PopupText
        {
            get
            {
                if (_popup != null)
                    return _popup;
                if (Keyword != null)
                    return null;
                return Tip == ToolTip ? Tip : Tip + "\n\n" + ToolTip;
            }
            set { _popup = value; }
        }


        public static HelpfulTipItem CreateFromEngineString(string s)
        {
            if (!s.StartsWith("["))
                return new HelpfulTipItem(s);

            int index = s.IndexOf(']');
            // The closing bracket must sit at index 1 to 5, leaving at most four code characters.
            // "[15] fuel" parses code 15, while "[123456] x" is kept whole as the tip.
            if (index == -1 || index > 5)
                return new HelpfulTipItem(s);

            int errorcode;
            if (!int.TryParse(s.Substring(1, index - 1), out errorcode))
                return new HelpfulTipItem(s);

            if (HelpfulTipItemDictionary.ContainsKey(errorcode))
            {
                string s_without_code = s.Remove(0, index + 1).TrimStart(' ');
                HelpfulTipItem item = HelpfulTipItemDictionary[errorcode];
                item.Tip = s_without_code;
                item.Level = Status.Warning;
                item.ToolTip = item.Tip;
                return item;
            }
            return new HelpfulTipItem(s.Remove(0, index + 1).TrimStart(' '));
        }

        #region IComparable Members

        /// <summary>
        /// Orders Error before Warning before Ok by enum value, then by ordinal Tip; objects that
        /// are not items compare as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            var t = obj as HelpfulTipItem;
            if (t == null)
                return 0;
            return Level != t.Level ? Level.CompareTo(t.Level) : string.Compare(Tip, t.Tip, StringComparison.Ordinal);
        }

        #endregion
    }
}
