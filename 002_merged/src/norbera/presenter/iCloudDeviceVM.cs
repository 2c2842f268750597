using System;

namespace norbera.presenter
{
    /// <summary>
    /// Name is a public field, not a property, and starts as null.
    /// </summary>
    public class iCloudDeviceVM
    {
        public String Name;
    }
}
