/*
 * Stores option values in a dictionary keyed by property name and exposes a PropertyChanged event
 * whose subscriber list is updated without locks. GetValue looks up the calling member's name and
 * returns a caller-supplied default when there is no entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace merged {
    public sealed class AssistantOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs a given callback; by default it invokes the action at once on the calling thread.
        /// </summary>
        public Action<Action> variableHandle;
        private readonly Dictionary<string, object> values;
        private PropertyChangedEventHandler propertyChanged;

        public AssistantOptions()
        {
            variableHandle = action => action();
            values = new Dictionary<string, object>();
            // Starts as an empty handler so the delegate chain is non-null before any subscriber
            // is added.
            propertyChanged = (sender, args) => { };
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler expected;
                do {
                    expected = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine(expected, value);
                    // The swap succeeds only if the field still holds the snapshot; if another
                    // thread changed it, the loop retries with that newer value, so concurrent
                    // subscribes do not drop each other's handlers.
                    current = Interlocked.CompareExchange(ref propertyChanged, combined, expected);
                } while (current != expected);
            }
            remove
            {
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler expected;
                do {
                    expected = current;
                    // Removing a handler that was never added leaves the chain unchanged, so the
                    // swap succeeds and the loop ends.
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler) Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref propertyChanged, reduced, expected);
                } while (current != expected);
            }
        }

        protected T GetValue<T>(T defaultValue = default, [System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // CallerMemberName fills propertyName, so a property Foo calling GetValue() looks up
            // the key "Foo".
            if (!values.ContainsKey(propertyName))
            {
                return defaultValue;
            }
            // The cast throws InvalidCastException if the stored object is not a T.
            return (T)values[propertyName];
        }
    }
}
