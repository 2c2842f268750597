/*
 * Parses the glyph substitution table header and its three lists, then, if asked, answers
 * single-glyph substitution queries. BatchBuildNode reads five unsigned words and seeks to each
 * list through offsets measured from the table start, handing the parsing to AddinEventArgs,
 * FunctionTable and ComponentAttribute. When settings.SplitMenu is set, ListDrive picks matching
 * feature records out of FindPane. OrderAspect then runs a glyph through those features' lookups
 * in InsertDialog, so it depends on ListDrive having run first.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
  internal class ProjectResolver : OtfTable
  {
    internal ProjectResolver()
    {
      tag = OtfTableTag.Gsub;
    }

    internal ushort ChangeEditor { get; set; }

    internal ushort SortStream { get; set; }

    internal ushort DetachEditor { get; set; }

    internal ushort HideSelection { get; set; }

    internal ushort UncheckToolbox { get; set; }

    internal AddinEventArgs NavigatePath { get; set; }

    internal FunctionTable FindPane { get; set; }

    internal ComponentAttribute InsertDialog { get; set; }

    /// <summary>
    /// Null until ListDrive runs; OrderAspect iterates this list directly.
    /// </summary>
    private List<MethodLoader> previousOptions;

    internal static ProjectResolver BatchBuildNode(Stream handler, uint syncObjectLength, CommandSettings settings)
    {
      long position = handler.Position;

      ProjectResolver resolver = new ProjectResolver();
      if (syncObjectLength > 0)
      {
        resolver.IsValid = position + syncObjectLength <= handler.Length;
      }

      // DetachEditor, HideSelection and UncheckToolbox hold offsets from the start of this table,
      // which is why position is saved before any read.
      resolver.ChangeEditor = OtfTable.Attach(handler, ref resolver.isValid);
      resolver.SortStream = OtfTable.Attach(handler, ref resolver.isValid);
      resolver.DetachEditor = OtfTable.Attach(handler, ref resolver.isValid);
      resolver.HideSelection = OtfTable.Attach(handler, ref resolver.isValid);
      resolver.UncheckToolbox = OtfTable.Attach(handler, ref resolver.isValid);

      // Process ScriptList
      long ofs = handler.Seek(position + resolver.DetachEditor, SeekOrigin.Begin);
      // Each list parser gets length 0, so it does no end-of-stream check of its own.
      resolver.NavigatePath = AddinEventArgs.BatchBuildNode(handler, 0);

      // Process FeatureList
      long ofs1 = handler.Seek(position + resolver.HideSelection, SeekOrigin.Begin);
      resolver.FindPane = FunctionTable.BatchBuildNode(handler, 0, settings);

      // The selection uses only FindPane, so it can run before the LookupList is parsed.
      if (settings.SplitMenu)
      {
        resolver.ListDrive();
      }

      // Process LookupList
      long ofs2 = handler.Seek(position + resolver.UncheckToolbox, SeekOrigin.Begin);
      resolver.InsertDialog = ComponentAttribute.BatchBuildNode(handler, 0, "GSUB");

      return resolver;
    }

    internal void ListDrive()
    {
      previousOptions = new List<MethodLoader>();
      for (int i = 0; i < FindPane.SelectRegistry.Count; i++)
      {
        if (FindPane.SelectRegistry[i].DisconnectFile == BuilderOptions.windowSet)
        {
          previousOptions.Add(FindPane.SelectRegistry[i]);
        }
      }
    }

    /// <summary>
    /// Works through features in list order and their lookup indices in order, and returns the
    /// result of the first ExtractSymbol call that gives something other than -1. If none does, the
    /// input glyph comes back unchanged.
    /// </summary>
    internal int OrderAspect(int handler)
    {
      for (int i = 0; i < previousOptions.Count; i++)
      {
        for (int j = 0; j < previousOptions[i].SelectDrive.FindToolbox.Length; j++)
        {
          // Indices that fall outside the lookup array are skipped instead of failing.
          int location = previousOptions[i].SelectDrive.FindToolbox[j];
          if (location < 0)
          {
            continue;
          }

          if (location >= InsertDialog.CheckTextFile.Length)
          {
            continue;
          }

          var filter = InsertDialog.CheckTextFile[location] as ContextAttribute;
          int glyphSub = filter.ExtractSymbol(handler);
          if (glyphSub != -1)
          {
            return glyphSub;
          }
        }
      }

      return handler;
    }
  }
}
