/*
 * Plain data for one tour step: an id, a message and a callout placement.
 */
namespace RalbeTro.Controls.Tour
{
    public class TourStep
    {
        public string Id { get; set; }
        public string Message { get; set; }
        public TourStepPlacement Placement { get; set; }
    }
}
