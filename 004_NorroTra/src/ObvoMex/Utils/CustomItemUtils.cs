/*
 * Casts the current item to Custom and returns when it is not one; no checks follow.
 */
namespace ObvoMex.Utils
{
    using BelviNia.Model.Components;

    public class CustomItemUtils
    {
        public static void Check(LibraryBuilderContext context)
        {
            var custom = context.CurrentItem.Data as Custom;

            if (custom == null)
                return;
        }
    }
}
