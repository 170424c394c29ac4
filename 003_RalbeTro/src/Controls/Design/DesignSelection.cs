namespace RalbeTro.Controls.Design
{
    /// <summary>
    /// What a click on the schematic, a landing page or a wizard asks the design page to show: the
    /// page by its design name ("PV", "Generator", "Electric1", "Grid", ...) and, where the page
    /// holds several items, the item to select on it (null selects the page alone).
    /// </summary>
    public class DesignSelection
    {
        /// <summary>
        /// Design name of the page, as the design page's ShowDesignCommand knows it.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The component, load or resource to select on the page, or null.
        /// </summary>
        public object Item { get; set; }
    }
}
