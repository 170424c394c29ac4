/*
 * Serializable model object with a name: only Name is a data contract member, and ExtensionData
 * holds any members the serializer does not recognize, so they survive a read-then-write round
 * trip.
 */
using BelviNia.Model;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ObvoMex.Model
{
    [DataContract]
    public class DataObject : ModelBase, IExtensibleDataObject, IObjectName
    {
        ExtensionDataObject _extensionData;
        [DataMember]
        public string Name { get; set; }

        // DataContractJsonSerializer Unknown Member Handler
        public ExtensionDataObject ExtensionData { get { return _extensionData; } set { _extensionData = value; } }
    }
}
