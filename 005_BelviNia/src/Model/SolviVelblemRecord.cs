using System.Runtime.Serialization;

namespace BelviNia.Model
{
    /// <summary>
    /// The root of .xml project files and of uploaded problem data: the problem with the record
    /// version (1 or 2 can be read) and who it belongs to.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SolviVelblemRecord
    {
        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public SolviVelblem Problem { get; set; }

        [DataMember]
        public string UserKey { get; set; }

        [DataMember]
        public string UserEmail { get; set; }
    }
}
