/*
 * Action item that adds a date string; setting Date stores it and then calls the inherited
 * ResolveTextFile with a fixed key string.
 */
using System;

namespace merged
{
    public sealed class MemoryFactory : ActionManager
    {
        string date;

        public MemoryFactory(Int32 index, string date, string name, TimeSpan duration, Func<FunctionConverter> getAudioPlayer)
            : base(index, name, duration, getAudioPlayer)
        {
            // Set through the property, so that call also runs during construction.
            Date = date;
        }

        public string Date
        {
            get { return date; }
            set
            {
                date = value;
                ResolveTextFile(MenuScope.ResolveTextFile(11286));
            }
        }
    }
}
