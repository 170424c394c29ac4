using System;

namespace BelviNia.Model
{
    /// <summary>
    /// A status message from Homer (for example a failed open), with its level.
    /// </summary>
    public class HomerStatusEventArgs : EventArgs
    {
        public HomerStatusEventArgs(string message, HomerStatusLevel level)
        {
            Message = message;
            Level = level;
        }

        public string Message { get; }

        public HomerStatusLevel Level { get; }

        public override string ToString() => $"{Level}: {Message}";
    }
}
