/*
 * Record classes each decode fields from a byte array at a given offset, and table classes build
 * lookup curves from a TreeNodeInfo or explicit parameters. The record constructors hand the full
 * arguments to the StoreType base, then read 4-byte values through
 * ToolbarEventArgs.RegisterXmlFile and advance their own offset copy. PaneResolver keeps three
 * values as 16.16 fixed point and writes them back as three 4-byte chunks. The TreeNodeDictionary
 * and SelectionInfo factories pick a concrete table from a flag on the TreeNodeInfo, and callers
 * then read entries by index through DisposePane.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
  internal class ClientOptions : StoreType
  {
    internal byte[] queryAvailable;
    internal int firstName;
    internal int uriCache;
    internal int uriCollection;

    protected internal ClientOptions(int type, byte[] data, int offset, int size)
        : base(type, data, offset, size)
    {
      uriCollection = ToolbarEventArgs.RegisterXmlFile(data, offset);
      offset += 4;
      firstName = ToolbarEventArgs.RegisterXmlFile(data, offset);
      offset += 4;
      uriCache = ToolbarEventArgs.RegisterXmlFile(data, offset);
      offset += 4;
      // The stored length counts one byte more than is copied, so it must be at least 1. The
      // remaining-data check keeps Array.Copy within the array, for example uriCache 6 needs 5
      // bytes after the three header ints.
      if (uriCache < 1 || uriCache - 1 > data.Length - offset)
      {
        throw new ArgumentOutOfRangeException(nameof(data), "Text length exceeds the available data.");
      }
      queryAvailable = new byte[uriCache - 1];
      Array.Copy(data, offset, queryAvailable, 0, uriCache - 1);
    }
  }

  internal class ProjectLayout : StoreType
  {
    internal byte[] queryAvailable;
    internal int firstName;
    internal int uriCollection;

    protected internal ProjectLayout(int type, byte[] data, int offset, int size)
        : base(type, data, offset, size)
    {
      uriCollection = ToolbarEventArgs.RegisterXmlFile(data, offset);
      offset += 4;
      firstName = ToolbarEventArgs.RegisterXmlFile(data, offset);
      offset += 4;
      // Get length of array by searching for 0
      int length = 0;
      // The text length is found by scanning for a zero byte, so data must hold one after offset.
      // That zero byte is not copied.
      while (data[offset + length] != 0)
        ++length;
      queryAvailable = new byte[length];
      Array.Copy(data, offset, queryAvailable, 0, length);
    }
  }

  internal class PaneResolver : StoreType
  {
    internal long captionLength;
    internal long nameEnabled;
    internal long reasonCount;

    protected internal PaneResolver(int type, byte[] data, int offset, int size)
        : base(type, data, offset, size)
    {
      // The three values come from offset 8, 12 and 16, so the first 8 bytes of the record are
      // skipped here.
      captionLength = ToolbarEventArgs.RegisterXmlFile(data, offset + 8);
      nameEnabled = ToolbarEventArgs.RegisterXmlFile(data, offset + 12);
      reasonCount = ToolbarEventArgs.RegisterXmlFile(data, offset + 16);
    }

    /// <summary>
    /// Converts to 16.16 fixed point, rounding half up. For example, 1.5 becomes 98304 and
    /// SplitComponent(98304) gives 1.5 back.
    /// </summary>
    internal static long OpenPartition(double value)
    {
      return (long)Math.Floor(value * 65536D + 0.5);
    }

    internal static double SplitComponent(long value)
    {
      return value / 65536D;
    }

    internal virtual void OpenSelection(Stream stream)
    {
      byte[] first = ToolbarEventArgs.ExtractTextFile(captionLength);
      byte[] second = ToolbarEventArgs.ExtractTextFile(nameEnabled);
      byte[] third = ToolbarEventArgs.ExtractTextFile(reasonCount);
      // Only the first 4 bytes of each converted value are written, in the same order the
      // constructor read them.
      stream.Write(first, 0, 4);
      stream.Write(second, 0, 4);
      stream.Write(third, 0, 4);
    }
  }

  internal class ProjectProvider : PaneResolver
  {
    /// <summary>
    /// These fields hide the PaneResolver fields of the same names, so base members such as
    /// OpenSelection still use the base values. Here the read order is reversed, and captionLength
    /// comes from offset 16.
    /// </summary>
    internal long captionLength;
    internal long nameEnabled;
    internal long reasonCount;

    protected internal ProjectProvider(int type, byte[] data, int offset, int size)
        : base(type, data, offset, size)
    {
      reasonCount = ToolbarEventArgs.RegisterXmlFile(data, offset + 8);
      nameEnabled = ToolbarEventArgs.RegisterXmlFile(data, offset + 12);
      captionLength = ToolbarEventArgs.RegisterXmlFile(data, offset + 16);
    }
  }

  internal abstract class DockingPaneInvoker
  {
    internal TreeNodeInfo syncObjectLength;
    internal int firstName;

    protected internal DockingPaneInvoker(TreeNodeInfo info, int count)
    {
      syncObjectLength = info;
      firstName = count;
    }

    /// <summary>
    /// Line separator shared by subclasses, taken from the platform.
    /// </summary>
    protected internal static readonly string handler = Environment.NewLine;
  }

  internal abstract class TreeNodeDictionary : DockingPaneInvoker
  {
    internal int uriCollection;
    internal int[] containerAvailable;

    protected internal TreeNodeDictionary(int count, int range)
      : base(null, count)
    {
      containerAvailable = new int[count];
      uriCollection = range;
    }

    protected internal TreeNodeDictionary(TreeNodeInfo info, int count, int range)
      : base(info, count)
    {
      uriCollection = range;
      containerAvailable = new int[count];
    }

    internal static TreeNodeDictionary RemoveIcon(TreeNodeInfo info, int count, int range)
    {
      // Only a filterAvailable of exactly 1 gives the power-curve table, and any other value falls
      // through to BitmapInfo.
      if (info.filterAvailable == 1)
      {
        return new AddinCollection(info, count, range);
      }

      return new BitmapInfo(info, count, range);
    }

    /// <summary>
    /// Throws IndexOutOfRangeException unless index is below the count given at construction.
    /// </summary>
    internal int DisposePane(int index)
    {
      return containerAvailable[index];
    }
  }

  internal class AddinCollection : TreeNodeDictionary
  {
    internal AddinCollection(TreeNodeInfo info, int count, int range)
      : base(info, count, range)
    {
      double gamma = TreeNodeInfo.CleanSymbol(info.FindAction(0));

      for (int i = 0; i < count; ++i)
      {
        // Entry i is (i/(count-1))^gamma scaled to range and rounded. With count 3, gamma 2 and
        // range 255, the entries are 0, 64 and 255.
        containerAvailable[i] =
          (int)Math.Floor(Math.Pow((float)i / (float)(count - 1),
            gamma)
          * range + 0.5);
      }
    }
  }

  internal class SymbolDesigner : TreeNodeDictionary
  {
    protected internal SymbolDesigner(int segments, int size,
      double split, double slope, double scale, double exponent, double offset)
      : base(segments + 1, size)
    {
      // Builds segments+1 entries: linear up to splitIndex, then a power curve, each shifted down
      // by half of size. With segments 4, size 100, split 0.5, slope 1, scale 1, exponent 1 and
      // offset 0, the result is -50, -25, 0, 25, 50.
      double steps = 1D / segments;
      // split should lie between 0 and 1, or splitIndex passes the last entry and the first loop
      // writes out of range.
      int splitIndex = (int)Math.Floor(split * segments);
      slope *= size;

      int half = (size + 1) / 2;
      int index = 0;
      for (; index <= splitIndex; ++index)
      {
        containerAvailable[index] =
          (int)(Math.Floor(slope * (index * steps) + 0.5) - half);
      }

      scale *= size;
      offset *= size;

      // index continues from splitIndex+1, so each entry is set by exactly one of the two loops.
      for (; index <= segments; ++index)
      {
        containerAvailable[index] =
          (int)(Math.Floor(scale * Math.Pow(index * steps, exponent) -
                           offset + 0.5) - half);
      }
    }

    internal static SymbolDesigner RemoveIcon(int segments, int size,
      double split, double slope, double scale, double exponent, double offset)
    {
      return new SymbolDesigner(segments, size, split,
        slope, scale, exponent, offset);
    }
  }

  internal abstract class SelectionInfo : DockingPaneInvoker
  {
    internal double[] containerAvailable;

    protected internal SelectionInfo(TreeNodeInfo info, int count)
      : base(info, count)
    {
      containerAvailable = new double[count];
    }

    internal static SelectionInfo RemoveIcon(TreeNodeInfo info, int count)
    {
      // Only a syncObjectLength of exactly 1 gives DeploymentOptions, and any other value gives
      // LineHelper.
      if (info.syncObjectLength == 1)
      {
        return new DeploymentOptions(info, count);
      }

      return new LineHelper(info, count);
    }

    internal double DisposePane(int index)
    {
      return containerAvailable[index];
    }
  }

  internal class DeploymentOptions : SelectionInfo
  {
    /// <summary>
    /// The -1 start value is always replaced by the exponent read in the constructor.
    /// </summary>
    internal double nextAddress = -1D;

    internal DeploymentOptions(TreeNodeInfo info, int count)
      : base(info, count)
    {
      nextAddress = TreeNodeInfo.CleanSymbol(info.FindAction(0));

      for (int i = 0; i < count; ++i)
      {
        // Values run from 0 to 1 and are rounded to float precision. With count 3 and exponent 2,
        // the entries are 0, 0.25 and 1.
        containerAvailable[i] =
          (float)Math.Pow((float)i / (float)(count - 1),
            nextAddress);
      }
    }
  }
}
