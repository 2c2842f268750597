/*
 * Holds a flag, seven Int32 values, an 8192-entry MenuItemLoader array and a 4097-byte array
 * behind properties whose names differ from their fields. For example, SplitProject reads and
 * writes firstValue, and BatchBuildEmulator sixthValue.
 */
using System;

namespace Mivoza.Pdf.NetStandard {
  internal class StoreEventArgs {
    private Boolean flag;
    private Int32 firstValue;
    private Int32 secondValue;
    private Int32 thirdValue;
    private Int32 fourthValue;
    private Int32 fifthValue;
    private MenuItemLoader[] entries;
    private Byte[] bytes;
    private Int32 sixthValue;
    private Int32 seventhValue;

    /// <summary>
    /// Every entry is created up front, so each element of SaveStore starts non-null and can be
    /// filled in place.
    /// </summary>
    internal StoreEventArgs() {
      this.entries = new MenuItemLoader[8192];
      for (Int32 i = 0; i < this.entries.Length; i++) {
        this.entries[i] = new MenuItemLoader();
      }
      this.bytes = new Byte[4097];
    }

    internal Boolean SplitPackage {
      get {
        return this.flag;
      }
      set {
        this.flag = value;
      }
    }

    internal Int32 SplitProject {
      get {
        return this.firstValue;
      }
      set {
        this.firstValue = value;
      }
    }

    internal Int32 IncreasePath {
      get {
        return this.secondValue;
      }
      set {
        this.secondValue = value;
      }
    }

    internal Int32 ShowReference {
      get {
        return this.thirdValue;
      }
      set {
        this.thirdValue = value;
      }
    }

    internal Int32 SelectMenuItem {
      get {
        return this.fourthValue;
      }
      set {
        this.fourthValue = value;
      }
    }

    internal Int32 CopyResource {
      get {
        return this.fifthValue;
      }
      set {
        this.fifthValue = value;
      }
    }

    /// <summary>
    /// Getter only, so the array cannot be replaced, but its entries can be changed through the
    /// returned reference; DetachDockingPane works the same way for the byte array.
    /// </summary>
    internal MenuItemLoader[] SaveStore {
      get {
        return this.entries;
      }
    }

    internal Byte[] DetachDockingPane {
      get {
        return this.bytes;
      }
    }

    internal Int32 BatchBuildEmulator {
      get {
        return this.sixthValue;
      }
      set {
        this.sixthValue = value;
      }
    }

    internal Int32 ShowBitmap {
      get {
        return this.seventhValue;
      }
      set {
        this.seventhValue = value;
      }
    }
  }
}
