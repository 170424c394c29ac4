using System;
using System.Xml.Serialization;

namespace BelviNia.Model.Loads.GreenButton
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [Serializable()]
    [XmlType(Namespace="http://naesb.org/espi")]
    public enum GrantType
    {
        authorization_code,
        client_credentials,
        refresh_token
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [Serializable()]
    [XmlType(Namespace = "http://naesb.org/espi")]
    public enum OAuthError
    {
        invalid_request,
        invalid_client,
        invalid_grant,
        unauthorized_client,
        unsupported_grant_type,
        invalid_scope,
        invalid_redirect_uri,
        invalid_client_metadata,
        invalid_client_id,
        access_denied,
        unsupported_response_type,
        server_error,
        temporarily_unavailable,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [Serializable()]
    [XmlType(Namespace = "http://naesb.org/espi")]
    public enum ResponseType
    {
        code,
        token,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [Serializable()]
    [XmlType(Namespace = "http://naesb.org/espi")]
    public enum TokenEndPointMethod
    {
        client_secret_basic,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
    [Serializable()]
    [XmlType(Namespace = "http://naesb.org/espi")]
    public enum TokenType
    {
        Bearer,
    }
}
