/*
 * Event arguments carrying one value of type A, set in the constructor and read-only afterwards.
 */
using System;

namespace merged
{
    public sealed class EditorList<A> : EventArgs
    {
        A data;

        public EditorList(A data) { Data = data; }

        public A Data
        {
            get { return data; }
            private set { data = value; }
        }
    }
}
