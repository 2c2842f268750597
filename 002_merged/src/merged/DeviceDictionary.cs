/*
 * Holds one value per type argument. Each closed DeviceDictionary<A> has its own static dictionary
 * keyed only by typeof(A), so setting replaces the earlier value, and getting before any set
 * throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace merged {
  public static class DeviceDictionary<A> {
    private static Dictionary<Type, Object> nextLine = new Dictionary<Type, Object>();

    public static void ResolveTextFile(A value)
    {
      DeviceDictionary<A>.nextLine[typeof(A)] = value;
    }

    public static A get_ResolveTextFile()
    {
      if (!DeviceDictionary<A>.nextLine.ContainsKey(typeof(A)))
      {
        throw new InvalidOperationException(MenuScope.ResolveTextFile(121955));
      }
      return (A)DeviceDictionary<A>.nextLine[typeof(A)];
    }
  }
}
