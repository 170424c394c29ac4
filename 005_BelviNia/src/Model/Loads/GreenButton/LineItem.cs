using System.Xml.Serialization;

namespace BelviNia.Model.Loads.GreenButton
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://naesb.org/espi")]
    public class LineItem
    {
        private long amountField;

        private long roundingField;

        private bool roundingFieldSpecified;

        private long dateTimeField;

        private string noteField;

        private SummaryMeasurement measurementField;

        /// <remarks/>
        public long amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }

        /// <remarks/>
        public long rounding
        {
            get
            {
                return this.roundingField;
            }
            set
            {
                this.roundingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool roundingSpecified
        {
            get
            {
                return this.roundingFieldSpecified;
            }
            set
            {
                this.roundingFieldSpecified = value;
            }
        }

        /// <remarks/>
        public long dateTime
        {
            get
            {
                return this.dateTimeField;
            }
            set
            {
                this.dateTimeField = value;
            }
        }

        /// <remarks/>
        public string note
        {
            get
            {
                return this.noteField;
            }
            set
            {
                this.noteField = value;
            }
        }

        /// <remarks/>
        public SummaryMeasurement measurement
        {
            get
            {
                return this.measurementField;
            }
            set
            {
                this.measurementField = value;
            }
        }
    }
}
