using System.Xml.Serialization;

namespace BelviNia.Model.Loads.GreenButton
{
    /// <summary>
    /// ESPI "Object": the base of all ESPI resource types. It only carries extension elements,
    /// which are kept as they were read.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://naesb.org/espi")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IdentifiedObject))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ApplicationInformation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SummaryMeasurement))]
    public class GreenButtonBase
    {
        private System.Xml.XmlElement[] anyField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }
}
