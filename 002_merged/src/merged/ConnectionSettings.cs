namespace merged
{
    /// <summary>
    /// One postal address of a contact (Contact.Addresses): its label, then street, city, state,
    /// postal code, country and country code, and one more line.
    /// </summary>
    public sealed class ConnectionSettings
    {
        public string urlInitialized;

        public string userDataHandle;

        public string idHandle;

        public string childOutput;

        public string rootAddress;

        public string managerAvailable;

        public string outputEnabled;

        public string userDataLength;
    }
}
