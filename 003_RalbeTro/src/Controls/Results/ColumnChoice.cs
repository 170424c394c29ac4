/*
 * Describes one selectable column by id, display name, tooltip and visibility flag.
 */
namespace RalbeTro.Controls.Results
{
    public class ColumnChoice
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public bool Show { get; set; }
    }
}
