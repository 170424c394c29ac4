/*
 * A plain, settable holder for a help entry's tooltip, popup text, link and popup flag.
 */
namespace RalbeTro.Utils.ContextHelp
{
    public class ContextHelpViewModel
    {
        public string ToolTip { get; set; }

        public string PopupText { get; set; }

        public string Url { get; set; }

        public bool ShowPopup { get; set; }
    }
}
