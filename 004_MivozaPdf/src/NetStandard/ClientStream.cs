/*
 * Builds and edits a rendition dictionary of subtype MR, either wrapping the cos dictionary it is
 * given or creating a new one. The name, the media clip and the play settings are read from and
 * written straight into that dictionary; the clip is a PackageCollection whose own dictionary is
 * linked under /C. Two properties reach into nested /P and /BE dictionaries and create them on
 * first write, and RemoveIcon also manages a duration dictionary under /D. Reading an absent entry
 * returns a default instead of failing.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ClientStream
    {
        PdfCosDictionaryContainer handler;
        PackageCollection dispatch;

        /// <summary>
        /// Chaining runs the wrapping constructor first, so handler exists before the property
        /// setters below write into it.
        /// </summary>
        internal ClientStream() : this(new PdfCosDictionaryContainer())
        {
            this.handler[PdfNames.Type] = PdfNames.Rendition;
            this.handler[PdfNames.S] = PdfNames.MR;
            this.SearchBuilder = new PackageCollection();
            // The getter already returns false when /P is missing, so this setter finds no change
            // and writes nothing.
            this.SplitMenu = false;
        }

        internal ClientStream(PdfCosDictionaryContainer handler)
        {
            this.handler = handler;
        }

        internal PdfCosDictionaryContainer ReduceTreeNode
        {
            get
            {
                return this.handler;
            }
        }

        internal string BatchBuildConnection
        {
            get
            {
                // Returns an empty string when /N is absent.
                return this.handler.ExtractRegistry("/N", "");
            }
            set
            {
                if (value != null)
                {
                    this.handler[PdfNames.N] = new PdfCosString(value);
                }
                else
                {
                    this.handler[PdfNames.N] = null;
                }
            }
        }

        internal PackageCollection SearchBuilder
        {
            get
            {
                return this.dispatch;
            }

            set
            {
                // The wrapper is kept in a field because the dictionary stores only the clip's cos
                // dictionary; assigning null stores null under /C.
                this.dispatch = value;
                if (this.dispatch != null)
                {
                    this.handler[PdfNames.C] = this.dispatch.ReduceTreeNode;
                }
                else
                {
                    this.handler[PdfNames.C] = null;
                }
            }
        }

        internal bool SplitMenu
        {
            get
            {
                var result = false;
                // Reads the /C boolean of the /BE dictionary inside /P; the result is false when
                // either dictionary or the entry is missing.
                var p = this.handler[PdfNames.P] as PdfCosDictionary;
                if (p != null)
                {
                    var be = p[PdfNames.BE] as PdfCosDictionary;
                    if (be != null)
                    {
                        result = be.ConnectDevice("/C", false);
                    }
                }

                return result;
            }
            set
            {
                // The setter writes only when the value changes, so setting the default on a fresh
                // dictionary does not create empty /P and /BE dictionaries.
                if (value != this.SplitMenu)
                {
                    var p = this.handler[PdfNames.P] as PdfCosDictionary;
                    if (p == null)
                    {
                        p = new PdfCosDictionary();
                        this.handler[PdfNames.P] = p;
                    }

                    var be = p[PdfNames.BE] as PdfCosDictionary;
                    if (be == null)
                    {
                        be = new PdfCosDictionary();
                        p[PdfNames.BE] = be;
                    }

                    be[PdfNames.C] = new PdfCosBoolean(value);
                }
            }
        }

        /// <summary>
        /// Duration uses a three-way encoding. -1 means no usable duration: no /D, an /S other than
        /// /T or /F, or /T without a timespan dictionary. 0 means /D has /S /F. A positive number
        /// is the /V of the /T timespan dictionary.
        /// </summary>
        internal double RemoveIcon
        {
            get
            {
                double result = -1;
                var p = this.handler[PdfNames.P] as PdfCosDictionary;
                if (p != null)
                {
                    var be = p[PdfNames.BE] as PdfCosDictionary;
                    if (be != null)
                    {
                        var d = be[PdfNames.D] as PdfCosDictionary;
                        if (d != null)
                        {
                            var s = d.ExtractRegistry("/S", "");
                            if (s == "/T")
                            {
                                var t = d[PdfNames.T] as PdfCosDictionary;
                                if (t != null)
                                {
                                    result = t.OpenMemory("/V", -1);
                                }
                            }
                            else if (s == "/F")
                            {
                                result = 0;
                            }
                        }
                    }
                }

                return result;
            }
            set
            {
                // The only value allowed below zero is -1; for example, -0.5 throws.
                if (value < 0 && value != -1)
                {
                    throw new ArgumentOutOfRangeException("Duration", "Duration cannot be less than 0.");
                }

                if (value != this.RemoveIcon)
                {
                    var p = this.handler[PdfNames.P] as PdfCosDictionary;
                    if (p == null)
                    {
                        p = new PdfCosDictionary();
                        this.handler[PdfNames.P] = p;
                    }

                    var be = p[PdfNames.BE] as PdfCosDictionary;
                    if (be == null)
                    {
                        be = new PdfCosDictionary();
                        p[PdfNames.BE] = be;
                    }

                    var d = be[PdfNames.D] as PdfCosDictionary;
                    if (d == null)
                    {
                        if (value != -1)
                        {
                            d = new PdfCosDictionary();
                            be[PdfNames.D] = d;
                        }
                    }
                    else
                    {
                        // Setting -1 deletes /D through ExtractCommand. When /D is already missing
                        // nothing is created, though /P and /BE may already have been added above.
                        if (value == -1)
                        {
                            d = null;
                            be.ExtractCommand("/D");
                        }
                    }

                    // For example, 30 yields a /D with /S /T and a /T dictionary holding /S /S and
                    // /V 30; a later 0 switches /S to /F and drops /T.
                    if (d != null)
                    {
                        if (value == 0)
                        {
                            d[PdfNames.S] = PdfNames.F;
                            d[PdfNames.T] = null;
                        }
                        else
                        {
                            d[PdfNames.S] = PdfNames.T;
                            var t = d[PdfNames.T] as PdfCosDictionary;
                            if (t == null)
                            {
                                t = new PdfCosDictionary();
                                t[PdfNames.S] = PdfNames.S;
                                d[PdfNames.T] = t;
                            }

                            t[PdfNames.V] = new PdfCosNumber(value);
                        }
                    }
                }
            }
        }
    }
}
