/*
 * Gives an implementing type a readable and writable DedicatedConverter property.
 */
namespace BelviNia.Model.Components
{
    public interface IDedicatedConverter
    {
        DedicatedConverter DedicatedConverter { get; set; }
    }
}
