/*
 * Extends StoreSettings with codes that decode to several characters: single-character texts go to
 * the base table and all others to sequences, which SplitPackage checks first.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
  internal class SymbolCollection : 
    StoreSettings
  {
    private Dictionary<int, char[]> sequences;

    internal SymbolCollection()
    {
      this.sequences = new Dictionary<int, char[]>();
    }

    internal override void ShowReference(int code, string text)
    {
      // Empty text has length zero, so it is stored as an empty sequence.
      if (text.Length == 1)
        base.ShowReference(code, text);
      else
        this.sequences[code] = text.ToCharArray();
    }

    internal override char[] SplitPackage(int code)
    {
      return this.sequences.ContainsKey(code) ? this.sequences[code] : base.SplitPackage(code);
    }
  }
}
