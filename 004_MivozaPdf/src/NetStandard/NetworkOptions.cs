/*
 * Builds and edits a PDF rendition dictionary. NetworkOptions keeps the dictionary, a linked
 * BitmapFactory whose dictionary sits under /C, and nested /P → /BE entries read and written on
 * demand. ExtractDomain stores a boolean at /P/BE/C. DeployContext stores a duration at /P/BE/D as
 * either /S /F (zero) or /S /T with a /T dictionary holding /V. Setters build missing intermediate
 * dictionaries only when the value actually changes.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;

    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;

    internal class NetworkOptions
    {
        private PdfCosDictionaryContainer container;
        
        private BitmapFactory delegateLink;

        /// <summary>
        /// Chains to the other constructor with an empty dictionary, then adds /Type and /S and
        /// links a new BitmapFactory under /C. Setting ExtractDomain to false writes nothing here,
        /// because the getter already yields false while /P is absent. No /P entry is created.
        /// </summary>
        internal NetworkOptions() : this(new PdfCosDictionaryContainer())
        {
            container[PdfNames.Type] = PdfNames.Rendition;
            container[PdfNames.S] = PdfNames.MR;
            OpenPane = new BitmapFactory();
            ExtractDomain = false;
        }

        /// <summary>
        /// Wraps an existing dictionary as is. delegateLink stays null even if the dictionary
        /// already has /C, so OpenPane returns null until it is assigned.
        /// </summary>
        internal NetworkOptions(PdfCosDictionaryContainer media)
        {
            this.container = media;
        }

        internal PdfCosDictionaryContainer DeleteQueue
        {
            get
            {
                return container;
            }
        }

        internal String HideStream
        {
            get
            {
                return container.ExtractRegistry("/N", "");
            }
            set
            {
                if(value != null)
                {
                    container[PdfNames.N] = new PdfCosString(value);
                }
                else
                {
                    container[PdfNames.N] = null;
                }
            }
        }

        /// <summary>
        /// Keeps the field and the /C entry in step, the same way BitmapFactory.ExtractDomain does
        /// for /D.
        /// </summary>
        internal BitmapFactory OpenPane
        {
            get
            {
                return delegateLink;
            }
            set
            {
                delegateLink = value;
                if(delegateLink != null)
                {
                    container[PdfNames.C] = delegateLink.DeleteQueue;
                }
                else
                {
                    container[PdfNames.C] = null;
                }
            }
        }

        /// <summary>
        /// Follows /P then /BE and reads /C through ConnectDevice with a fallback of false. A
        /// missing or non-dictionary level also yields false.
        /// </summary>
        internal Boolean ExtractDomain
        {
            get
            {
                Boolean result = false;
                PdfCosDictionary p = container[PdfNames.P] as PdfCosDictionary;
                if(p != null)
                {
                    PdfCosDictionary be = p[PdfNames.BE] as PdfCosDictionary;
                    if(be != null)
                    {
                        result = be.ConnectDevice("/C", false);
                    }
                }
                return result;
            }
            set
            {
                // Setting the current value is a no-op. This keeps /P and /BE from being created
                // just to store false.
                if(value != this.ExtractDomain)
                {
                    PdfCosDictionary p = container[PdfNames.P] as PdfCosDictionary;
                    if(p == null)
                    {
                        p = new PdfCosDictionary();
                        container[PdfNames.P] = p;
                    }

                    PdfCosDictionary be = p[PdfNames.BE] as PdfCosDictionary;
                    if(be == null)
                    {
                        be = new PdfCosDictionary();
                        p[PdfNames.BE] = be;
                    }

                    be[PdfNames.C] = new PdfCosBoolean(value);
                }
            }
        }

        /// <summary>
        /// -1 means no duration. It is returned when /P, /BE or /D is missing, when /D's /S is
        /// neither /T nor /F, or when /T is missing. /F gives 0, and /T gives /T's /V.
        /// </summary>
        internal Double DeployContext
        {
            get
            {
                Double result = -1;
                PdfCosDictionary p = container[PdfNames.P] as PdfCosDictionary;
                if(p != null)
                {
                    PdfCosDictionary be = p[PdfNames.BE] as PdfCosDictionary;
                    if(be != null)
                    {
                        PdfCosDictionary d = be[PdfNames.D] as PdfCosDictionary;
                        if(d != null)
                        {
                            String S = d.ExtractRegistry("/S", "");
          
                            if(S == "/T")
                            {
                                PdfCosDictionary t = d[PdfNames.T] as PdfCosDictionary;
                                if(t != null)
                                {
                                    result = t.OpenMemory("/V", -1d);
                                }
                            }
                            else if(S == "/F")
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
                // Only -1 is accepted below zero. For example, -2 throws, while -1 asks for the
                // duration entry to be dropped.
                if(value < 0)
                {
                    if(value != -1)
                    {
                        throw new ArgumentOutOfRangeException("Duration", "Duration cannot be less than 0.");
                    }
                }

                // When value is -1 and differs from the current value, the getter must have found
                // /P and /BE. The creation steps below therefore only run for real durations.
                if(value != DeployContext)
                {
                    PdfCosDictionary p = container[PdfNames.P] as PdfCosDictionary;
                    if(p == null)
                    {
                        p = new PdfCosDictionary();
                        container[PdfNames.P] = p;
                    }

                    PdfCosDictionary be = p[PdfNames.BE] as PdfCosDictionary;
                    if(be == null)
                    {
                        be = new PdfCosDictionary();
                        p[PdfNames.BE] = be;
                    }

                    // With no /D, one is created only for a real duration. With an existing /D and
                    // -1, d is set to null and ExtractCommand is called with "/D" on /BE, which
                    // skips the writes below.
                    PdfCosDictionary d = be[PdfNames.D] as PdfCosDictionary;
                    if(d == null)
                    {
                        if(value != (-1))
                        {
                            d = new PdfCosDictionary();
                            be[PdfNames.D] = d;
                        }
                    }
                    else
                    {
                        if(value == (-1))
                        {
                            d = null;
                            be.ExtractCommand("/D");
                        }
                    }

                    if(d != null)
                    {
                        // Zero is stored as /S /F and /T is cleared. For example, setting 0 after
                        // 5 makes the getter return 0.
                        if(value == 0)
                        {
                            d[PdfNames.S] = PdfNames.F;
                            d[PdfNames.T] = null;
                        }
                        else
                        {
                            // Any positive value uses the /T form. For example, 5 on a fresh
                            // object writes /P/BE/D with /S /T and /T holding /S and /V 5.
                            d[PdfNames.S] = PdfNames.T;

                            PdfCosDictionary t = d[PdfNames.T] as PdfCosDictionary;
                            // /T's /S entry is written only when /T is first created. Later
                            // changes update /V alone.
                            if(t == null)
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
