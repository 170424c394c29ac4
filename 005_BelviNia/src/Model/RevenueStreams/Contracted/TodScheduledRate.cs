/*
 * Holds a named rate with an Id, where only Rate goes through Set and so can raise change
 * notification.
 */
namespace BelviNia.Model.RevenueStreams.Contracted
{
    public class TodScheduledRate : ModelBase
    {
        private decimal _rate;

        public string Name { get; set; }

        public decimal Rate
        {
            get => _rate;
            set => Set(ref _rate, value);
        }

        public uint Id { get; set; }


    }
}
