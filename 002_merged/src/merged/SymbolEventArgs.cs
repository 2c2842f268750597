/*
 * Maps digit characters to values through three PackageOptions delegates: '0'-'9' give 0-9, and
 * letters give 10 upward, counted from 'A' by ResolveTextFile, from 'a' by SplitCommand and from
 * either by EditProject.
 */
using System;
using System.Runtime.CompilerServices;

namespace merged {
  public static class SymbolEventArgs {
    /**
   * Decoding number strings.
   */
    public static PackageOptions nextLine      = new PackageOptions(ResolveTextFile);
    public static PackageOptions lastNode      = new PackageOptions(SplitCommand);
    public static PackageOptions currentLog = new PackageOptions(EditProject);

    static Int32 ResolveTextFile(Char c)
    {
      return c - (c >= ':' ? 55 : 48);
    }

    static Int32 SplitCommand(Char c)
    {
      return c - (c >= ':' ? 87 : 48);
    }

    static Int32 EditProject(Char c)
    {
      return c - (c >= ':' ? c < 'a' ? 55 : 87 : 48);
    }
  }
}
