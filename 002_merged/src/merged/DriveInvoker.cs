namespace merged
{
    /// <summary>
    /// Licence check taking a name and code; true means accepted.
    /// </summary>
    public delegate bool DriveInvoker(string name, string licenseCode);
}
