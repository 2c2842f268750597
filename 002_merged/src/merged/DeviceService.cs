/*
 * A sealed OptionsTable subtype that adds a single public string field, outputEnabled, and no
 * behaviour.
 */
using System.Security.Cryptography;
using System.Security;
using ICSharpCode.SharpZipLib.Zip;
using Mono.Data.Sqlite;
using Newtonsoft.Json;

namespace merged
{
  public sealed class DeviceService : OptionsTable
  {
    public string outputEnabled;
  }
}
