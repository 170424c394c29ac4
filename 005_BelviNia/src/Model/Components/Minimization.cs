using System.Runtime.Serialization;

namespace BelviNia.Model.Components
{
    /// <summary>
    /// For components like generators that are dispatchable, we might want the software to
    /// load the same generator first over and over, because it is most efficient, or it might
    /// want to load the units efficiently first over and over because they are more efficient, or because 
    /// it wants to minimize overall units online at any given time. 
    /// 
    /// The enumerated values represent our estimate of what the algorithm should respond to in terms
    /// of providing an economically efficient dispatch model.
    /// </summary>
    [DataContract(Namespace = "")]
    public enum Minimization
    {
        [EnumMember]
        Economic,
        [EnumMember]
        Fuel,
        [EnumMember]
        Weight
    }
}
