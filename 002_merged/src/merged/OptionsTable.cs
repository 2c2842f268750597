/*
 * A base record of two strings and two IconService references, inherited by ActivatorDictionary,
 * DeviceService and TreeNodeList.
 */
using System.Security.Cryptography;
using System.Security;
using Mono.Data.Sqlite;

namespace merged
{
  public class OptionsTable
  {
    public string urlInitialized;
    public string userDataHandle;
    public IconService childOutput;
    public IconService idHandle;
  }
}
