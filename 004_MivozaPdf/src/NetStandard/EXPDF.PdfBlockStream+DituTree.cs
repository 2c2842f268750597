/*
 * Holds one Int32, one UInt16 and two Byte values, each behind a read-write property and each
 * starting at zero; StoreEventArgs creates 8192 of these up front.
 */
using System;

namespace Mivoza.Pdf.NetStandard {
  internal class MenuItemLoader {
    private Int32 intValue = 0;
    private UInt16 shortValue = 0;
    private Byte firstByte = 0;
    private Byte secondByte = 0;

    internal MenuItemLoader() {
    }

    internal Int32 SearchBuilder {
      get {
        return intValue;
      }
      set {
        intValue = value;
      }
    }

    internal UInt16 SplitMenu {
      get {
        return shortValue;
      }
      set {
        shortValue = value;
      }
    }

    internal Byte RemoveIcon {
      get {
        return firstByte;
      }
      set {
        firstByte = value;
      }
    }

    internal Byte DisposePane {
      get {
        return secondByte;
      }
      set {
        secondByte = value;
      }
    }
  }
}
