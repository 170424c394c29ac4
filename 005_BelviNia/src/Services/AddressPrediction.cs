/*
 * Holds one address suggestion as a full description plus main and secondary parts, and prints as
 * the description.
 */
using System.ComponentModel.DataAnnotations;

namespace BelviNia.Services
{
    public class AddressPrediction
    {
        public string Description { get; set; }

        public string MainText { get; set; }

        public string SecondaryText { get; set; }

        public override string ToString() => Description;
    }
}
