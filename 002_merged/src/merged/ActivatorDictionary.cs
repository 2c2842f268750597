/*
 * A plain data record that extends OptionsTable with public string fields and one byte array
 * field, and has no behaviour of its own.
 */
using System.Security.Cryptography;
using System.Security;

namespace merged
{
  public sealed class ActivatorDictionary : OptionsTable
  {
    public string rootAddress;

    public byte[] userDataLength;

    public string parentReason;

    public string queryHandle;

    public string idToken;

    public string optionsInitialized;

    public string logInstance;

    public string dataList;
  }
}
