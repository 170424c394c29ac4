using System.Xml.Serialization;

namespace BelviNia.Model.Loads.GreenButton
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://naesb.org/espi")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://naesb.org/espi", IsNullable = false)]
    public class SummaryMeasurement : GreenButtonBase
    {
        private string powerOfTenMultiplierField;

        private long timeStampField;

        private bool timeStampFieldSpecified;

        private string uomField;

        private long valueField;

        private bool valueFieldSpecified;

        private string readingTypeRefField;

        /// <remarks/>
        public string powerOfTenMultiplier
        {
            get
            {
                return this.powerOfTenMultiplierField;
            }
            set
            {
                this.powerOfTenMultiplierField = value;
            }
        }

        /// <remarks/>
        public long timeStamp
        {
            get
            {
                return this.timeStampField;
            }
            set
            {
                this.timeStampField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeStampSpecified
        {
            get
            {
                return this.timeStampFieldSpecified;
            }
            set
            {
                this.timeStampFieldSpecified = value;
            }
        }

        /// <remarks/>
        public string uom
        {
            get
            {
                return this.uomField;
            }
            set
            {
                this.uomField = value;
            }
        }

        /// <remarks/>
        public long value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valueSpecified
        {
            get
            {
                return this.valueFieldSpecified;
            }
            set
            {
                this.valueFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string readingTypeRef
        {
            get
            {
                return this.readingTypeRefField;
            }
            set
            {
                this.readingTypeRefField = value;
            }
        }
    }
}
