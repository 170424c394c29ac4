using System.Runtime.Serialization;

namespace BelviNia.Extensions
{
    /// <summary>
    /// The generator combinations a controller may run, in order of preference. Each
    /// configuration is a string of '0'/'1' flags, one per generator in problem order, and the
    /// configurations are separated by commas, for example "100,110,111".
    /// </summary>
    [DataContract(Namespace = "")]
    public class GeneratorSchedule : Parameter
    {
        private string _configurations = "";

        [DataMember]
        public string Configurations
        {
            get => _configurations;
            set => Set(ref _configurations, value ?? "");
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_configurations == null) _configurations = "";
        }
    }
}
