namespace merged
{
  /// <summary>
  /// A postal address of a contact (written from its callers): its label, then street, city,
  /// state, postal code, country and country code as a contact record gives them.
  /// </summary>
  public sealed class BuilderToken
  {
    public string urlInitialized;

    public string userDataHandle;

    public string idHandle;

    public string childOutput;

    public string rootAddress;

    public string managerAvailable;

    public string outputEnabled;

    public string userDataLength;

    /// <summary>
    /// The address on one line: its parts that are set, street first, comma-separated.
    /// </summary>
    public override string ToString() {
      return string.Join(", ", System.Linq.Enumerable.Where(new[] { this.userDataHandle, this.idHandle, this.childOutput, this.rootAddress, this.managerAvailable }, p => !string.IsNullOrEmpty(p)));
    }
  }
}
