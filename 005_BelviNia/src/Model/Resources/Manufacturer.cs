/*
 * Holds a manufacturer's profile and contact details, logo bytes and subscription level as
 * change-notifying properties. Generic reports whether the name is exactly "Generic".
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;

namespace BelviNia.Model.Resources
{
  [DataContract(Namespace = "")]
  public class Manufacturer : Resource
  {
    string _description;
    string _url;
    string _website;
    byte[] _logo;
    string _phone;
    string _address;
    string _email;
    string _contact;
    string _name = "";
    Levels _subscription;
    string _country;

    public Manufacturer()
    {
      // OnDeserialized has an empty body, so constructing a Manufacturer runs no extra setup.
      OnDeserialized();
    }

    void OnDeserialized(StreamingContext context = new StreamingContext())
    {
    }

    public override string Name
    {
      get { return _name; }

      set { Set(ref _name, value); }
    }

    /// <summary>
    /// This is an exact, case-sensitive match, so "generic" or " Generic" do not count.
    /// </summary>
    public bool Generic => Name == "Generic";

    /// <summary>
    /// Defaults to Free, the first Levels member, whose underlying value is zero.
    /// </summary>
    [DataMember]
    public Levels Subscription
    {
      get { return _subscription; }
      set { Set(ref _subscription, value); }
    }

    [DataMember]
    public string Description
    {
      get { return _description; }
      set { Set(ref _description, value); }
    }

    [DataMember]
    public string Url
    {
      get { return _url; }
      set { Set(ref _url, value); }
    }

    [DataMember]
    public string Website
    {
      get { return _website; }
      set { Set(ref _website, value); }
    }

    [DataMember]
    public string Phone
    {
      get { return _phone; }
      set { Set(ref _phone, value); }
    }

    [DataMember]
    public string Address
    {
      get { return _address; }
      set { Set(ref _address, value); }
    }

    [DataMember]
    public string Country
    {
      get { return _country; }
      set { Set(ref _country, value); }
    }

    [DataMember]
    public string Email
    {
      get { return _email; }
      set { Set(ref _email, value); }
    }

    [DataMember]
    public string Contact
    {
      get { return _contact; }
      set { Set(ref _contact, value); }
    }

    /// <summary>
    /// JPG or PNG file byte stream
    /// </summary>
    [DataMember]
    public byte[] Logo
    {
      get { return _logo; }
      set { Set(ref _logo, value); }
    }

    /// <summary>
    /// Each member is written by name through EnumMember. Renaming a member breaks saved data,
    /// while reordering does not. Reordering does change the underlying numbers, and with them the
    /// default value.
    /// </summary>
    [DataContract(Namespace = "")]
    public enum Levels
    {
      [EnumMember]
      Free,
      [EnumMember]
      Bronze,
      [EnumMember]
      Silver,
      [EnumMember]
      Gold,
      [EnumMember]
      None,
      [EnumMember]
      Contributor,
      [EnumMember]
      Pro,
      [EnumMember]
      Enterprise,
      [EnumMember]
      SolviVel
    }

  }
}
