using System.Xml.Serialization;

namespace BelviNia.Model.Loads.GreenButton
{
    /// <summary>
    /// ESPI "IdentifiedObject": a resource that can be addressed on its own; in batch answers it
    /// carries the status of the operation on it (batchItemInfo).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://naesb.org/espi")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ApplicationInformation))]
    public class IdentifiedObject : GreenButtonBase
    {
        private BatchItemInfo batchItemInfoField;

        /// <remarks/>
        public BatchItemInfo batchItemInfo
        {
            get
            {
                return this.batchItemInfoField;
            }
            set
            {
                this.batchItemInfoField = value;
            }
        }
    }
}
