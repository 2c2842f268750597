using System;

namespace merged
{
    public interface ResourceQueue
    {
        void ToggleRegistry(string p0);

        /// <summary>
        /// ConnectPath is overloaded; a float argument picks the other overload.
        /// </summary>
        void ConnectPath(string p0);

        void ConnectPath(float p0);

        void Close();

        bool EnableFile { get; }

        System.Action<AspectCollection> action {
            set;
        }
    }
}
