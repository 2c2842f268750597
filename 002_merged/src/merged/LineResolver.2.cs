using System;

namespace merged
{
    /// <summary>
    /// Event data that carries one value.
    /// </summary>
    public sealed class LineResolver<A> : EventArgs
    {
        public LineResolver(A data)
        {
            Data = data;
        }

        public A Data { get; private set; }
    }
}
