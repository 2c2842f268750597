/*
 * Holds three strings and an integer passed to the constructor, plus the local time at which the
 * instance was created; every field is public and writable.
 */
using System;

namespace merged
{
    public sealed class VectorProvider
    {
        public DateTime urlInitialized;
        public string userDataHandle;
        public string childOutput;
        public string idHandle;
        public int managerAvailable;
        public VectorProvider(string firstValue, string secondValue, string thirdValue, int number)
        {
            urlInitialized = DateTime.Now;
            userDataHandle = firstValue;
            childOutput = secondValue;
            idHandle = thirdValue;
            managerAvailable = number;
        }
    }
}
