namespace BelviNia.Model
{
    /// <summary>
    /// A model object known by a user-visible name; libraries store and look up items by it.
    /// </summary>
    public interface IObjectName : System.ComponentModel.INotifyPropertyChanged
    {
        string Name { get; set; }
    }
}
