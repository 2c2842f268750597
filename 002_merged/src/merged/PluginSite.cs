/*
 * Hashes a string to 32 bits: null gives 0, empty gives the starting constant, and each character
 * is XORed in and then multiplied, wrapping on overflow in an unchecked context.
 */
using System;

namespace merged {
  sealed class PluginSite
  {
    /**
   * FNV-1a hash of the given string.
   */
    internal static UInt32 ResolveTextFile(String value)
    {
      UInt32 hash = default(UInt32);
      if (value != null)
      {
        hash = 2166136261;
        for (Int32 i = 0; i < value.Length; i++)
        {
          hash = (value[i] ^ hash) * 16777619;
        }
      }
      return hash;
    }
  }
}
