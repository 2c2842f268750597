/*
 * Manages the resources of a PDF object that owns a content stream. It registers XObjects, color
 * spaces, fonts, extended graphics states, patterns and shadings under generated names, and looks
 * such resources up by name. Every registration method follows one path: CopyPciture finds the
 * nearest Resources dictionary by walking Parent links, and a new one is created on the container
 * when none exists. The per-type subdictionary is then created if missing. An object already
 * stored there reuses its key; otherwise the first free prefixed name is taken. Lookups go through
 * FindResource, and marked-content identifiers are paired with structure elements in an array on
 * the container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf
{
  /// <summary>
  /// Provides collection of general methods and members used in classes capable to have content stream (eg. page,pattern).
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class PdfContentStreamContainer
  {
    /// <summary>
    /// Contains content stream container.
    /// </summary>
    protected PdfCosDictionaryContainer contentStreamContainer;

    /// <summary>
    /// Creates new instance of PdfContentStreamContainer class.
    /// </summary>
    /// <param name="contentStreamContainer">Dictionary that holds the content stream.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfContentStreamContainer(PdfCosDictionaryContainer contentStreamContainer)
    {
      // Stored without a null check; nearly every member dereferences this dictionary, so a null
      // here fails on first use.
      this.contentStreamContainer = contentStreamContainer;
    }

    /// <summary>
    /// Gets or sets the dictionary of this container.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosDictionaryContainer ContentStreamContainer
    {
      get
      {
        return contentStreamContainer;
      }
      set
      {
        contentStreamContainer = value;
      }
    }

    /// <summary>
    /// Backing field for DisposeConfig, which stores and returns it unchanged.
    /// </summary>
    private PdfContentStreamContainer linkedContainer;

    internal PdfContentStreamContainer DisposeConfig
    {
      get
      {
        return linkedContainer;
      }
      set
      {
        linkedContainer = value;
      }
    }

    /// <summary>
    /// Reads the StructParent integer. When that read yields -1, StructParents is read instead, so
    /// -1 is returned when neither read gives another value.
    /// </summary>
    internal int ToggleDatabase
    {
      get
      {
        int num = -1;
        num = contentStreamContainer.AttachControl(PdfNames.StructParent, -1);
        if (num == -1)
        {
          num = contentStreamContainer.AttachControl(PdfNames.StructParents, -1);
        }
        return num;
      }
    }


    /// <summary>
    /// Virtual hook whose body is empty in this class.
    /// </summary>
    internal virtual void DisableDisk()
    {
    }

    /// <summary>
    /// Virtual hook whose body is empty in this class.
    /// </summary>
    internal virtual void DisconnectMenuItem()
    {
    }

    /// <summary>
    /// Registers an XObject in the XObject resource subdictionary and returns the name that refers
    /// to it in the content stream.
    /// </summary>
    internal string AddDomain(PdfCosDictionary xObject)
    {
      // The Resources found may belong to a Parent dictionary, in which case the new entry lands
      // in that shared dictionary rather than on this container.
      PdfCosDictionary pdfCosDictionary = CopyPciture();
      if (pdfCosDictionary == null)
      {
        pdfCosDictionary = new PdfCosDictionary();
        contentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
      }

      PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.XObject] as PdfCosDictionary;
      if (pdfCosDictionary2 == null)
      {
        pdfCosDictionary2 = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.XObject] = pdfCosDictionary2;
      }

      string text = "";
      // Scans existing entries so that registering the same object again returns its existing key
      // instead of adding a duplicate entry.
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in pdfCosDictionary2.RebuildMenuItem)
      {
        if (item.Value == xObject)
        {
          text = item.Key.Value;
          break;
        }
      }

      if (text.Length == 0)
      {
        int num = 0;
        // Counts up from zero to the first unused name; with /XO0 and /XO1 already taken, the loop
        // stops at /XO2.
        text = string.Format("/XO{0}", num);
        while (pdfCosDictionary2[text] != null)
        {
          num++;
          text = string.Format("/XO{0}", num);
        }

        pdfCosDictionary2[text] = xObject;
      }

      return text;
    }

    /// <summary>
    /// Returns the resource name for a color space, registering it under the ColorSpace
    /// subdictionary when needed.
    /// </summary>
    internal string ChangeMenu(PdfColorSpace colorSpace)
    {
      // Rgb, Cmyk and Gray spaces are returned by their SaveStore value and never touch the
      // resource dictionary.
      if (colorSpace.Type == PdfColorSpaceType.Rgb || colorSpace.Type == PdfColorSpaceType.Cmyk || colorSpace.Type == PdfColorSpaceType.Gray)
      {
        return colorSpace.SaveStore;
      }

      PdfCosDictionary pdfCosDictionary = CopyPciture();
      if (pdfCosDictionary == null)
      {
        pdfCosDictionary = new PdfCosDictionary();
        contentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
      }

      PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.ColorSpace] as PdfCosDictionary;
      if (pdfCosDictionary2 == null)
      {
        pdfCosDictionary2 = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.ColorSpace] = pdfCosDictionary2;
      }

      string text = "";
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in pdfCosDictionary2.RebuildMenuItem)
      {
        // Matching is done on QuoteNode, the object that is stored, not on the PdfColorSpace
        // wrapper.
        if (item.Value == colorSpace.QuoteNode)
        {
          text = item.Key.Value;
          break;
        }
      }

      if (text.Length == 0)
      {
        int num = 0;
        // Same free-name search as for XObjects, with the /CS prefix, for example /CS0, then /CS1
        // if /CS0 is taken.
        text = string.Format("/CS{0}", num);
        while (pdfCosDictionary2[text] != null)
        {
          num++;
          text = string.Format("/CS{0}", num);
        }

        pdfCosDictionary2[text] = colorSpace.QuoteNode;
      }

      return text;
    }

    /// <summary>
    /// Returns the font resource name, storing font.RegisterComponent under the Font subdictionary
    /// with a /F prefix when it is not already present.
    /// </summary>
    internal string RemoveAspect(PdfFont font)
    {
      PdfCosDictionary pdfCosDictionary = CopyPciture();
      if (pdfCosDictionary == null)
      {
        pdfCosDictionary = new PdfCosDictionary();
        contentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
      }

      PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.Font] as PdfCosDictionary;
      if (pdfCosDictionary2 == null)
      {
        pdfCosDictionary2 = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.Font] = pdfCosDictionary2;
      }

      string text = "";
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in pdfCosDictionary2.RebuildMenuItem)
      {
        if (item.Value == font.RegisterComponent)
        {
          text = item.Key.Value;
          break;
        }
      }

      if (text.Length == 0)
      {
        int num = 0;
        text = string.Format("/F{0}", num);
        while (pdfCosDictionary2[text] != null)
        {
          num++;
          text = string.Format("/F{0}", num);
        }

        pdfCosDictionary2[text] = font.RegisterComponent;
      }

      return text;
    }

    /// <summary>
    /// Returns the extended graphics state name, storing graphicState.CheckActivator under
    /// ExtGState with a /GS prefix when it is not already present.
    /// </summary>
    internal string GenerateAssistant(PdfExtendedGraphicState graphicState)
    {
      PdfCosDictionary pdfCosDictionary = CopyPciture();
      if (pdfCosDictionary == null)
      {
        pdfCosDictionary = new PdfCosDictionary();
        contentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
      }

      PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.ExtGState] as PdfCosDictionary;
      if (pdfCosDictionary2 == null)
      {
        pdfCosDictionary2 = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.ExtGState] = pdfCosDictionary2;
      }

      string text = "";
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in pdfCosDictionary2.RebuildMenuItem)
      {
        if (item.Value == graphicState.CheckActivator)
        {
          text = item.Key.Value;
          break;
        }
      }

      if (text.Length == 0)
      {
        int num = 0;
        text = string.Format("/GS{0}", num);
        while (pdfCosDictionary2[text] != null)
        {
          num++;
          text = string.Format("/GS{0}", num);
        }

        pdfCosDictionary2[text] = graphicState.CheckActivator;
      }

      return text;
    }

    /// <summary>
    /// Returns the pattern name, storing pattern.PatternDictionary under Pattern with a /PAT prefix
    /// when it is not already present.
    /// </summary>
    internal string CloseFile(PdfPattern pattern)
    {
      PdfCosDictionary pdfCosDictionary = CopyPciture();
      if (pdfCosDictionary == null)
      {
        pdfCosDictionary = new PdfCosDictionary();
        contentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
      }

      PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.Pattern] as PdfCosDictionary;
      if (pdfCosDictionary2 == null)
      {
        pdfCosDictionary2 = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.Pattern] = pdfCosDictionary2;
      }

      string text = "";
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in pdfCosDictionary2.RebuildMenuItem)
      {
        if (item.Value == pattern.PatternDictionary)
        {
          text = item.Key.Value;
          break;
        }
      }

      if (text.Length == 0)
      {
        int num = 0;
        text = string.Format("/PAT{0}", num);
        while (pdfCosDictionary2[text] != null)
        {
          num++;
          text = string.Format("/PAT{0}", num);
        }

        pdfCosDictionary2[text] = pattern.PatternDictionary;
      }

      return text;
    }

    /// <summary>
    /// Returns the shading name, storing shading.PdfShadingDictionary under Shading with an /SH
    /// prefix when it is not already present.
    /// </summary>
    internal string RebuildMethod(PdfShading shading)
    {
      PdfCosDictionary pdfCosDictionary = CopyPciture();
      if (pdfCosDictionary == null)
      {
        pdfCosDictionary = new PdfCosDictionary();
        contentStreamContainer[PdfNames.Resources] = pdfCosDictionary;
      }

      PdfCosDictionary pdfCosDictionary2 = pdfCosDictionary[PdfNames.Shading] as PdfCosDictionary;
      if (pdfCosDictionary2 == null)
      {
        pdfCosDictionary2 = new PdfCosDictionary();
        pdfCosDictionary[PdfNames.Shading] = pdfCosDictionary2;
      }

      string text = "";
      foreach (KeyValuePair<PdfCosName, PdfCosObject> item in pdfCosDictionary2.RebuildMenuItem)
      {
        if (item.Value == shading.PdfShadingDictionary)
        {
          text = item.Key.Value;
          break;
        }
      }

      if (text.Length == 0)
      {
        int num = 0;
        text = string.Format("/SH{0}", num);
        while (pdfCosDictionary2[text] != null)
        {
          num++;
          text = string.Format("/SH{0}", num);
        }

        pdfCosDictionary2[text] = shading.PdfShadingDictionary;
      }

      return text;
    }

    /// <summary>
    /// Virtual lookup that yields null in this class.
    /// </summary>
    internal virtual PdfOptionalContentGroup RegisterComponent(string name)
    {
      return null;
    }

    /// <summary>
    /// Returns the first Resources dictionary found on the container or its Parent chain, or null
    /// when the chain ends without one. For a page lacking Resources whose Parent node has them,
    /// the parent's dictionary is returned.
    /// </summary>
    internal PdfCosDictionary CopyPciture()
    {
      PdfCosDictionary pdfCosDictionary = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
      PdfCosDictionary pdfCosDictionary2 = contentStreamContainer;
      // The loop condition re-reads Resources from the dictionary just reached; the break ends the
      // walk when a Parent entry is missing or not a dictionary.
      for (; pdfCosDictionary == null; pdfCosDictionary = pdfCosDictionary2[PdfNames.Resources] as PdfCosDictionary)
      {
        pdfCosDictionary2 = pdfCosDictionary2[PdfNames.Parent] as PdfCosDictionary;
        if (pdfCosDictionary2 == null)
        {
          break;
        }
      }

      return pdfCosDictionary;
    }

    /// <summary>
    /// Unlike CopyPciture, keeps climbing the Parent chain when a Resources dictionary exists but
    /// lacks the requested type or ID. A page whose Font subdictionary has no /F1 therefore still
    /// finds /F1 in its parent's resources.
    /// </summary>
    private PdfCosObject FindResource(PdfCosName resourceType, PdfCosName resourceID)
    {
      PdfCosObject pdfCosObject = null;
      PdfCosDictionary pdfCosDictionary = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
      PdfCosDictionary pdfCosDictionary2 = contentStreamContainer;
      while (pdfCosObject == null)
      {
        // A level without a Resources dictionary is skipped and the search moves on to its Parent.
        if (pdfCosDictionary != null)
        {
          PdfCosDictionary pdfCosDictionary3 = pdfCosDictionary[resourceType] as PdfCosDictionary;
          if (pdfCosDictionary3 != null)
          {
            pdfCosObject = pdfCosDictionary3[resourceID];
          }
        }

        if (pdfCosObject == null)
        {
          // Returns null once a level has no Parent dictionary.
          pdfCosDictionary2 = pdfCosDictionary2[PdfNames.Parent] as PdfCosDictionary;
          if (pdfCosDictionary2 == null)
          {
            break;
          }

          pdfCosDictionary = pdfCosDictionary2[PdfNames.Resources] as PdfCosDictionary;
        }
      }

      return pdfCosObject;
    }

    /// <summary>
    /// Returns graphics state resource dictionary.
    /// </summary>
    /// <param name="gsID">ID of gstate to find.</param>
    /// <returns>PdfCosDictionary, null if not found.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosDictionary GetGraphicsStateResource(PdfCosName gsID)
    {
      // The cast turns a found entry that is not a dictionary into null.
      return FindResource(PdfNames.ExtGState, gsID) as PdfCosDictionary;
    }

    /// <summary>
    /// Returns XObject resource dictionary.
    /// </summary>
    /// <param name="xObjectID">ID of xObject to find.</param>
    /// <returns>PdfCosObject, null if not found.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosObject GetXObjectResource(PdfCosName xObjectID)
    {
      // Returned uncast, so any stored object type reaches the caller.
      return FindResource(PdfNames.XObject, xObjectID);
    }

    /// <summary>
    /// Returns font resource dictionary.
    /// </summary>
    /// <param name="fontID">ID of font to find.</param>
    /// <returns>PdfCosDictionary, null if not found.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosDictionary GetFontResource(PdfCosName fontID)
    {
      return FindResource(PdfNames.Font, fontID) as PdfCosDictionary;
    }

    /// <summary>
    /// Returns color space resource dictionary.
    /// </summary>
    /// <param name="colorSpaceID">ID of color space to find.</param>
    /// <returns>PdfCosDictionary or PdfCosArray, null if not found.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosObject GetColorSpaceResource(PdfCosName colorSpaceID)
    {
      // Left uncast because a color space resource can be a name-led array as well as a
      // dictionary.
      return FindResource(PdfNames.ColorSpace, colorSpaceID);
    }

    /// <summary>
    /// Returns pattern resource dictionary.
    /// </summary>
    /// <param name="patternID">ID of pattern to find.</param>
    /// <returns>PdfCosDictionary, null if not found.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosDictionary GetPatternResource(PdfCosName patternID)
    {
      return FindResource(PdfNames.Pattern, patternID) as PdfCosDictionary;
    }

    /// <summary>
    /// Returns shading resource dictionary.
    /// </summary>
    /// <param name="shadingID">ID of shading dictionary to find.</param>
    /// <returns>PdfCosDictionary, null if not found.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfCosDictionary GetShadingResource(PdfCosName shadingID)
    {
      return FindResource(PdfNames.Shading, shadingID) as PdfCosDictionary;
    }

    /// <summary>
    /// Appends a marked-content identifier and the matching structure element's dictionary to an
    /// array kept on the container.
    /// </summary>
    public void MapMarkedContentIdentifierToStructureElement(int markedContentIdentifier, PdfStructureElement structureElement)
    {
      // Negative identifiers are rejected before anything is written, so a failing call leaves the
      // array untouched.
      if (markedContentIdentifier < 0)
      {
        throw new ArgumentOutOfRangeException("markedContentIdentifier cannot be negative.");
      }

      if (structureElement == null)
      {
        throw new ArgumentNullException("structureElement");
      }

      // The array is stored under the key held in StubQueue.handler and is created on first use.
      PdfCosArray pdfCosArray = contentStreamContainer[NetStandard.StubQueue.handler] as PdfCosArray;
      if (pdfCosArray == null)
      {
        pdfCosArray = new PdfCosArray();
        contentStreamContainer[NetStandard.StubQueue.handler] = pdfCosArray;
      }

      // Number and dictionary are added in that order, so the array alternates identifier and
      // element. Repeated calls append further pairs without checking for duplicates.
      pdfCosArray.Add(new PdfCosNumber(markedContentIdentifier));
      pdfCosArray.Add(structureElement.CosDictionary);
    }
  }
}
