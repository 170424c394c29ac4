using System.Windows.Media;
using BelviNia.Model.Results;

namespace SelnoVel.Reporting.Plots {

    /// <summary>
    /// One layer of the optimal system type plot, pairing a grid of values with the category,
    /// colour and name it is drawn with.
    /// </summary>
    public class OptimalSystemTypePlotPlane {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public double[,] Data { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public ResultCategory Category { get; set; }
    }
}
