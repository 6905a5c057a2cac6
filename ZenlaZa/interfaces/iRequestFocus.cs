using System;

namespace ZenlaZa.interfaces
{
    /// <summary>
    /// Define how to request focus
    /// </summary>
    public interface iRequestFocus
    {
        /// <summary>
        /// Event called when focus requested
        /// </summary>
        event EventHandler<FocusRequestedEventArgs> FocusRequested;
    }
}
