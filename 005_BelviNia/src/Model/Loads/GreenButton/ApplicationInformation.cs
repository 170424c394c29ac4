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
    public class ApplicationInformation : IdentifiedObject
    {
        private string dataCustodianIdField;

        private string dataCustodianApplicationStatusField;

        private string thirdPartyApplicationDescriptionField;

        private string thirdPartyApplicationStatusField;

        private string thirdPartyApplicationTypeField;

        private string thirdPartyApplicationUseField;

        private string thirdPartyPhoneField;

        private string authorizationServerUriField;

        private string thirdPartyNotifyUriField;

        private string authorizationServerAuthorizationEndpointField;

        private string authorizationServerRegistrationEndpointField;

        private string authorizationServerTokenEndpointField;

        private string dataCustodianBulkRequestURIField;

        private string dataCustodianResourceEndpointField;

        private string thirdPartyScopeSelectionScreenURIField;

        private string thirdPartyUserPortalScreenURIField;

        private string client_secretField;

        private string logo_uriField;

        private string client_nameField;

        private string client_uriField;

        private string redirect_uriField;

        private string client_idField;

        private string tos_uriField;

        private string policy_uriField;

        private string software_idField;

        private string software_versionField;

        private long client_id_issued_atField;

        private long client_secret_expires_atField;

        private string[] contactsField;

        private TokenEndPointMethod token_endpoint_auth_methodField;

        private string[] scopeField;

        private GrantType[] grant_typesField;

        private ResponseType response_typesField;

        private string registration_client_uriField;

        private object registration_access_tokenField;

        private object dataCustodianScopeSelectionScreenURIField;

        /// <remarks/>
        public string dataCustodianId
        {
            get
            {
                return this.dataCustodianIdField;
            }
            set
            {
                this.dataCustodianIdField = value;
            }
        }

        /// <remarks/>
        public string dataCustodianApplicationStatus
        {
            get
            {
                return this.dataCustodianApplicationStatusField;
            }
            set
            {
                this.dataCustodianApplicationStatusField = value;
            }
        }

        /// <remarks/>
        public string thirdPartyApplicationDescription
        {
            get
            {
                return this.thirdPartyApplicationDescriptionField;
            }
            set
            {
                this.thirdPartyApplicationDescriptionField = value;
            }
        }

        /// <remarks/>
        public string thirdPartyApplicationStatus
        {
            get
            {
                return this.thirdPartyApplicationStatusField;
            }
            set
            {
                this.thirdPartyApplicationStatusField = value;
            }
        }

        /// <remarks/>
        public string thirdPartyApplicationType
        {
            get
            {
                return this.thirdPartyApplicationTypeField;
            }
            set
            {
                this.thirdPartyApplicationTypeField = value;
            }
        }

        /// <remarks/>
        public string thirdPartyApplicationUse
        {
            get
            {
                return this.thirdPartyApplicationUseField;
            }
            set
            {
                this.thirdPartyApplicationUseField = value;
            }
        }

        /// <remarks/>
        public string thirdPartyPhone
        {
            get
            {
                return this.thirdPartyPhoneField;
            }
            set
            {
                this.thirdPartyPhoneField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string authorizationServerUri
        {
            get
            {
                return this.authorizationServerUriField;
            }
            set
            {
                this.authorizationServerUriField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string thirdPartyNotifyUri
        {
            get
            {
                return this.thirdPartyNotifyUriField;
            }
            set
            {
                this.thirdPartyNotifyUriField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string authorizationServerAuthorizationEndpoint
        {
            get
            {
                return this.authorizationServerAuthorizationEndpointField;
            }
            set
            {
                this.authorizationServerAuthorizationEndpointField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string authorizationServerRegistrationEndpoint
        {
            get
            {
                return this.authorizationServerRegistrationEndpointField;
            }
            set
            {
                this.authorizationServerRegistrationEndpointField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string authorizationServerTokenEndpoint
        {
            get
            {
                return this.authorizationServerTokenEndpointField;
            }
            set
            {
                this.authorizationServerTokenEndpointField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string dataCustodianBulkRequestURI
        {
            get
            {
                return this.dataCustodianBulkRequestURIField;
            }
            set
            {
                this.dataCustodianBulkRequestURIField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string dataCustodianResourceEndpoint
        {
            get
            {
                return this.dataCustodianResourceEndpointField;
            }
            set
            {
                this.dataCustodianResourceEndpointField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string thirdPartyScopeSelectionScreenURI
        {
            get
            {
                return this.thirdPartyScopeSelectionScreenURIField;
            }
            set
            {
                this.thirdPartyScopeSelectionScreenURIField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string thirdPartyUserPortalScreenURI
        {
            get
            {
                return this.thirdPartyUserPortalScreenURIField;
            }
            set
            {
                this.thirdPartyUserPortalScreenURIField = value;
            }
        }

        /// <remarks/>
        public string client_secret
        {
            get
            {
                return this.client_secretField;
            }
            set
            {
                this.client_secretField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string logo_uri
        {
            get
            {
                return this.logo_uriField;
            }
            set
            {
                this.logo_uriField = value;
            }
        }

        /// <remarks/>
        public string client_name
        {
            get
            {
                return this.client_nameField;
            }
            set
            {
                this.client_nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string client_uri
        {
            get
            {
                return this.client_uriField;
            }
            set
            {
                this.client_uriField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string redirect_uri
        {
            get
            {
                return this.redirect_uriField;
            }
            set
            {
                this.redirect_uriField = value;
            }
        }

        /// <remarks/>
        public string client_id
        {
            get
            {
                return this.client_idField;
            }
            set
            {
                this.client_idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string tos_uri
        {
            get
            {
                return this.tos_uriField;
            }
            set
            {
                this.tos_uriField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string policy_uri
        {
            get
            {
                return this.policy_uriField;
            }
            set
            {
                this.policy_uriField = value;
            }
        }

        /// <remarks/>
        public string software_id
        {
            get
            {
                return this.software_idField;
            }
            set
            {
                this.software_idField = value;
            }
        }

        /// <remarks/>
        public string software_version
        {
            get
            {
                return this.software_versionField;
            }
            set
            {
                this.software_versionField = value;
            }
        }

        /// <remarks/>
        public long client_id_issued_at
        {
            get
            {
                return this.client_id_issued_atField;
            }
            set
            {
                this.client_id_issued_atField = value;
            }
        }

        /// <remarks/>
        public long client_secret_expires_at
        {
            get
            {
                return this.client_secret_expires_atField;
            }
            set
            {
                this.client_secret_expires_atField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("contacts")]
        public string[] contacts
        {
            get
            {
                return this.contactsField;
            }
            set
            {
                this.contactsField = value;
            }
        }

        /// <remarks/>
        public TokenEndPointMethod token_endpoint_auth_method
        {
            get
            {
                return this.token_endpoint_auth_methodField;
            }
            set
            {
                this.token_endpoint_auth_methodField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("scope")]
        public string[] scope
        {
            get
            {
                return this.scopeField;
            }
            set
            {
                this.scopeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("grant_types")]
        public GrantType[] grant_types
        {
            get
            {
                return this.grant_typesField;
            }
            set
            {
                this.grant_typesField = value;
            }
        }

        /// <remarks/>
        public ResponseType response_types
        {
            get
            {
                return this.response_typesField;
            }
            set
            {
                this.response_typesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "anyURI")]
        public string registration_client_uri
        {
            get
            {
                return this.registration_client_uriField;
            }
            set
            {
                this.registration_client_uriField = value;
            }
        }

        /// <remarks/>
        public object registration_access_token
        {
            get
            {
                return this.registration_access_tokenField;
            }
            set
            {
                this.registration_access_tokenField = value;
            }
        }

        /// <remarks/>
        public object dataCustodianScopeSelectionScreenURI
        {
            get
            {
                return this.dataCustodianScopeSelectionScreenURIField;
            }
            set
            {
                this.dataCustodianScopeSelectionScreenURIField = value;
            }
        }
    }
}
