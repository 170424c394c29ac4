/*
 * Stores one batch item for XmlSerializer, which maps each public property to an element of the
 * same name in the ESPI namespace. Every property only reads or writes its own private string
 * field, with no checks or conversion. Text from the XML is kept exactly as read and written back
 * unchanged, and a field whose element is absent stays null.
 */
using System.Xml.Serialization;

namespace BelviNia.Model.Loads.GreenButton
{
    /// <summary>
    /// ESPI "BatchItemInfo": the operation done on a resource of a batch (name, refType as hex codes),
    /// the resource it refers to, and the resulting status.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://naesb.org/espi")]
    public class BatchItemInfo
    {
        /// <summary>
        /// Holds the operation's code as raw text; nothing here parses it as hex, so any string is
        /// accepted.
        /// </summary>
        private string nameField;

        private string refTypeField;

        /// <summary>
        /// The reference is plain text; nothing in this class resolves it to a resource object.
        /// </summary>
        private string refIDField;

        private string statusCodeField;

        /// <summary>
        /// Free text that goes with statusCode; it is never set from statusCode, so either may be
        /// null without the other.
        /// </summary>
        private string statusReasonField;

        /// <remarks/>
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        public string refType
        {
            get
            {
                return this.refTypeField;
            }
            set
            {
                this.refTypeField = value;
            }
        }

        /// <remarks/>
        public string refID
        {
            get
            {
                return this.refIDField;
            }
            set
            {
                this.refIDField = value;
            }
        }

        /// <remarks/>
        public string statusCode
        {
            get
            {
                return this.statusCodeField;
            }
            set
            {
                this.statusCodeField = value;
            }
        }

        /// <remarks/>
        public string statusReason
        {
            get
            {
                return this.statusReasonField;
            }
            set
            {
                this.statusReasonField = value;
            }
        }
    }
}
