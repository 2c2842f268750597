using System;

namespace merged
{
    /// <summary>
    /// Tells a device listener's handlers which device came or went.
    /// </summary>
    public sealed class OptionsStack : EventArgs
    {
        public OptionsStack(ComponentEventArgs device)
        {
            Device = device;
        }

        public ComponentEventArgs Device { get; private set; }
    }
}
