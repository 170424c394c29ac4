/*
 * Item attributes (favorite, manufacturer), plus a generic form adding Set for a T.
 */
namespace ObvoMex.Model.Attributes
{
    public interface IAttribute
    {
        bool Favorite { get; set; }
        string Manufacturer { get; set; }
    }

    public interface IAttributes<T> : IAttribute
    {
        void Set(T item);
    }
}
