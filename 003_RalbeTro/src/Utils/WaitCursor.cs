using System;
using System.Windows;
using System.Windows.Input;

namespace RalbeTro.Utils
{
    /// <summary>
    /// Use this in a using block. Dispose restores the cursor seen at construction, so nested
    /// instances unwind correctly only in reverse order.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;
        
        // In background mode it's the same as the standard wait cusor in Telerik Docking but will return to hourglass if there is 
        // a popup with a normal wait cursor, for example. It's for async operattions that aren't the main focus.
        public WaitCursor(bool background = false)
        {
            // Without an Application, nothing changes here, and Dispose makes the same check and
            // also does nothing.
            if (Application.Current == null) return;
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = background ? Cursors.AppStarting : Cursors.Wait;
        }

        public void Dispose()
        {
            if (Application.Current == null) return;
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
