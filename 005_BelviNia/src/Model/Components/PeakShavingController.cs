using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// Dispatch that holds grid demand under monthly limits with storage; the engine writes its
    /// monthly limits to peakshaving.log.
    /// </summary>
    [DataContract(Namespace = "")]
    [CompareCategory(Name = "Peak Shaving Controller")]
    public class PeakShavingController : Controller
    {
        public PeakShavingController()
        {
            OnDeserialized();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context = new StreamingContext())
        {
            if (string.IsNullOrEmpty(Name))
            {
                Name = "Peak Shaving";
            }

            if (string.IsNullOrEmpty(Abbreviation))
            {
                Abbreviation = "PS";
            }
        }
    }
}
