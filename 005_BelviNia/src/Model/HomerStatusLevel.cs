/*
 * Levels of status messages; HomerStatusEventArgs.ToString prints the level's name before the
 * message.
 */
namespace BelviNia.Model
{
    public enum HomerStatusLevel
    {
        Notice,
        Warning,
        Success,
    }
}
