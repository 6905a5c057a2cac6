/*
 * Event data carrying a property name, set once at construction and read-only afterwards.
 */
using System;

namespace ZenlaZa.interfaces
{
    public class FocusRequestedEventArgs : EventArgs
    {
        public FocusRequestedEventArgs(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }
}
