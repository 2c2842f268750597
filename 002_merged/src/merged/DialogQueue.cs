/*
 * Reports exceptions to the user and to remote endpoints. EnumerateExceptions walks an exception
 * tree depth-first, outer exception first, into PathSettings records of type name, message and
 * stack trace. fhd folds those records into one summary whose text feeds both the message dialog
 * and the error upload. Uploads are WebClient form posts to EditorOptions.ErrorUrl; on the
 * out-of-memory paths a file upload to EditorOptions.DumpUrl follows, and all upload failures are
 * swallowed. The unhandled-exception handler chains these steps and then ends the process with
 * exit code -77, while AggregatingReporter batches repeated exceptions into one report per type
 * when disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
#nullable enable
#pragma warning disable RECS0165

namespace merged
{
    public sealed class DialogQueue
    {
        /// <summary>
        /// Set by the first unhandled-exception event and never cleared, since fhc ends the
        /// process; any later event, including one raised while reporting, returns at once.
        /// </summary>
        private static bool isHandlingUnhandled;

        /// <summary>
        /// Report kinds, which dtb maps to the label sent with an upload. variableHandle marks
        /// reports from the unhandled path, uriList is the default kind, and versionInstance
        /// carries failures to serialize an exception.
        /// </summary>
        public enum MenuItemList
        {
            variableHandle = 0,

            uriList = 1,

            versionInstance = 2,

            fontAvailable = 3,

            idAvailable = 4
        }

        /// <summary>
        /// Collects exceptions for a later combined report; callers get one from
        /// FormatMenuItem(string) and dispose it to send what was collected.
        /// </summary>
        public interface DriveDesigner : IDisposable
        {
            void FormatMenuItem(Exception exception, MenuItemList kind = MenuItemList.uriList);
        }

        /// <summary>
        /// Its only value makes FormatMenuItem(string, AspectResolver) post to
        /// EditorOptions.DumpUrl.
        /// </summary>
        public enum AspectResolver
        {
            variableHandle = 0
        }

        /// <summary>
        /// Holds one exception's type name, message and stack trace in variableHandle, uriList and
        /// versionInstance; fhd reuses the same slots for a whole-tree summary.
        /// </summary>
        public sealed class PathSettings
        {
            public string variableHandle;

            public string uriList;

            public string versionInstance;

            public override string ToString()
            {
                // Uses the same format string as fhd's per-entry join, so an entry prints
                // identically in either place.
                return string.Format(WindowSite.FormatMenuItem(149062), variableHandle, uriList, versionInstance);
            }
        }

        private sealed class AggregatingReporter : DriveDesigner, IDisposable
        {
            /// <summary>
            /// One bucket per kind, created on first use.
            /// </summary>
            private readonly Dictionary<MenuItemList, KindBucket> kinds = new Dictionary<MenuItemList, KindBucket>();

            private readonly string context;

            /// <summary>
            /// Keeps, per exception type, the most recent instance and how many times that type was
            /// seen.
            /// </summary>
            private sealed class KindBucket
            {
                public Dictionary<Type, Exception> Exceptions = new Dictionary<Type, Exception>();

                public Dictionary<Type, int> Counts = new Dictionary<Type, int>();

                /// <summary>
                /// Both dictionaries get a key for a type in the same FormatMenuItem call, so the
                /// Exceptions lookup succeeds for every Counts key.
                /// </summary>
                public IEnumerable<KeyValuePair<Exception, int>> Items
                {
                    get
                    {
                        foreach (Type item in Counts.Keys)
                        {
                            yield return new KeyValuePair<Exception, int>(Exceptions[item], Counts[item]);
                        }
                    }
                }
            }

            private sealed class AggregatedException : Exception
            {
                public AggregatedException(Exception exception, string note)
                    : base(note, exception)
                {
                }
            }

            public AggregatingReporter(string context)
            {
                this.context = context;
            }

            /// <summary>
            /// Example: three IOExceptions and one TimeoutException under uriList leave two
            /// entries, with counts 3 and 1, each holding the last instance seen; the earlier
            /// IOException instances are dropped.
            /// </summary>
            public void FormatMenuItem(Exception exception, MenuItemList kind = MenuItemList.uriList)
            {
                var val = (kinds.ContainsKey(kind) ? kinds[kind] : (kinds[kind] = new KindBucket()));
                var type = exception.GetType();
                val.Exceptions[type] = exception;
                if (!val.Counts.ContainsKey(type))
                {
                    val.Counts[type] = 0;
                }
                val.Counts[type]++;
            }

            /// <summary>
            /// Sends one AggregatedException per kind and type pair through the static reporter,
            /// each sent with kind uriList. It wraps the last instance seen and notes the type
            /// name, the count and the context given at creation.
            /// </summary>
            public void Dispose()
            {
                foreach (var value in kinds.Values)
                {
                    foreach (var item in value.Items)
                    {
                        DialogQueue.FormatMenuItem(new AggregatedException(item.Key, string.Format(WindowSite.FormatMenuItem(149089), item.Key.GetType().Name, item.Value, context)), MenuItemList.uriList);
                    }
                }
            }
        }

        /// <summary>
        /// Upload labels per kind, read by the private FormatMenuItem when filling form values; a
        /// kind missing here makes that lookup throw, and the upload's catch swallows it.
        /// </summary>
        public static readonly IDictionary<MenuItemList, string> dtb = new Dictionary<MenuItemList, string> { { MenuItemList.variableHandle, WindowSite.FormatMenuItem(149040) }, { MenuItemList.uriList, WindowSite.FormatMenuItem(1480) }, { MenuItemList.versionInstance, WindowSite.FormatMenuItem(1465) },
                { MenuItemList.fontAvailable, WindowSite.FormatMenuItem(128181) }, { MenuItemList.idAvailable, WindowSite.FormatMenuItem(149051) } };

        /// <summary>
        /// Shows the error dialog. The title is the outermost type name with dots turned into
        /// spaces, so System.IO.IOException becomes System IO IOException. The body is the message
        /// plus a separator and extra; the separator is added for any non-null extra, including an
        /// empty one.
        /// </summary>
        public static void FormatMenuItem(Exception exception, string extra = "")
        {
            // The fallback is used from the start when no primary view is set.
            LineList func = EditorOptions.ShowMessageView ?? EditorOptions.FallbackShowMessageView;
            var pathSettings = fhd(exception);
            var details = new DiskQueue
            {
                uriList = pathSettings.variableHandle.Replace('.', ' '),
                versionInstance = pathSettings.uriList + ((extra == null) ? "" : (WindowSite.FormatMenuItem(148785) + extra)),
                dur = DiskQueue.FormatMenuItem(WindowSite.FormatMenuItem(43712), WindowSite.FormatMenuItem(148790)),
                duq = VectorContext.versionSet
            };
            int num;
            try
            {
                num = func(details);
            }
            catch (Exception ex)
            {
                // If the primary view throws, the dialog is retried once with the fallback; an
                // exception from the fallback itself propagates.
                if (func == EditorOptions.FallbackShowMessageView)
                {
                    throw ex;
                }
                func = EditorOptions.FallbackShowMessageView;
                num = func(details);
            }
            // A zero result ends here. Any other result opens a second dialog with the support
            // address and the full multi-exception trace, using whichever delegate succeeded
            // above; its result is ignored.
            if (num == 0)
            {
                return;
            }
            details.versionInstance = WindowSite.FormatMenuItem(148807) + EditorOptions.SupportEmail;
            details.variableHandle = pathSettings.versionInstance;
            details.dur = DiskQueue.FormatMenuItem(WindowSite.FormatMenuItem(43712), null);
            func(details);
        }

        /// <summary>
        /// Eager: the List is built before returning, so the tree is walked once per call.
        /// ExternalException entries get their ErrorCode appended to the type name between two
        /// WindowSite strings.
        /// </summary>
        public static IEnumerable<PathSettings> FormatMenuItem(Exception exception)
        {
            return new List<PathSettings>(from x in EnumerateExceptions(exception)
                                          select new PathSettings
                                          {
                                              variableHandle = x.GetType().ToString() + ((!(x is ExternalException externalException)) ? "" : (WindowSite.FormatMenuItem(149170) + externalException.ErrorCode + WindowSite.FormatMenuItem(24199))),
                                              uriList = x.Message,
                                              versionInstance = x.StackTrace
                                          });
        }

        /// <summary>
        /// Flattens every chain from fha, drops AggregateException and TargetInvocationException
        /// wrappers and formats each remaining entry with its type name and message. An outer
        /// exception repeats once per chain it heads: A wrapping an AggregateException of C and D
        /// gives lines for A, C, A, D.
        /// </summary>
        public static string[] fgz(Exception exception)
        {
            return (from x in fha(exception).SelectMany((Exception[] x) => x)
                    where !(x is AggregateException) && !(x is TargetInvocationException)
                    select string.Format(WindowSite.FormatMenuItem(16579), x.GetType().Name, x.Message)).ToArray();
        }

        /// <summary>
        /// Yields each path from this exception down to a leaf, outermost first. A leaf with no
        /// inner exception that is not an aggregate yields just itself, and an AggregateException
        /// with no inner exceptions yields no path. Example: A with inner B, where B aggregates C
        /// and D, gives [A,B,C] and [A,B,D].
        /// </summary>
        public static IEnumerable<Exception[]> fha(Exception exception)
        {
            IEnumerable<Exception> inner = Enumerable.Empty<Exception>();
            if (exception is AggregateException)
            {
                inner = ((AggregateException)exception).InnerExceptions;
            }
            else if (exception.InnerException != null)
            {
                inner = new Exception[] { exception.InnerException };
            }
            else
            {
                yield return new Exception[] { exception };
            }
            foreach (var child in inner)
            {
                foreach (var chain in fha(child))
                {
                    yield return new Exception[] { exception }.Concat(chain).ToArray();
                }
            }
        }

        /// <summary>
        /// Pre-order walk: the exception first, then each inner exception's subtree in order. An
        /// AggregateException is followed through InnerExceptions, anything else through
        /// InnerException.
        /// </summary>
        private static IEnumerable<Exception> EnumerateExceptions(Exception exception)
        {
            yield return exception;
            if (exception is AggregateException && ((AggregateException)exception).InnerExceptions != null)
            {
                foreach (var inner in ((AggregateException)exception).InnerExceptions)
                {
                    foreach (var nested in EnumerateExceptions(inner))
                    {
                        yield return nested;
                    }
                }
            }
            else if (exception.InnerException != null)
            {
                foreach (var nested in EnumerateExceptions(exception.InnerException))
                {
                    yield return nested;
                }
            }
        }

        /// <summary>
        /// Handler with the UnhandledException event signature. A non-Exception ExceptionObject
        /// becomes null, so fhc skips reporting and only exits.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void FormatMenuItem(object? sender, UnhandledExceptionEventArgs e)
        {
            if (isHandlingUnhandled)
            {
                return;
            }
            // The flag is set before reporting, so a crash inside reporting cannot re-enter.
            isHandlingUnhandled = true;
            fhc(e.ExceptionObject as Exception);
        }

        [HandleProcessCorruptedStateExceptions]
        public static void fhc(Exception exception)
        {
            // Order: optional tracker event, upload of the full trace as a variableHandle report,
            // user dialog, dump upload on out-of-memory, then the tracker's ExtractPlugin call.
            // The process exits afterward whether or not exception was null.
            if (exception != null)
            {
                if (EditorOptions.Tracker != null)
                {
                    EditorOptions.Tracker.ConnectLine(WindowSite.FormatMenuItem(22674), WindowSite.FormatMenuItem(148918), exception.GetType().ToString(), -1);
                }
                // Passing the exception makes this overload post the serialized exception before
                // the plain trace.
                FormatMenuItem(fhd(exception).versionInstance, MenuItemList.variableHandle, exception);
                FormatMenuItem(exception, "");
                if (EnumerateExceptions(exception).Any(x => x is OutOfMemoryException))
                {
                    FormatMenuItem();
                }
                if (EditorOptions.Tracker != null)
                {
                    EditorOptions.Tracker.ExtractPlugin();
                }
            }
            Environment.Exit(-77);
        }

        /// <summary>
        /// Needs a non-null exception. EnumerateExceptions always yields it first, so list[0]
        /// exists and describes the outermost exception. versionInstance joins every entry of the
        /// tree, formatted like PathSettings.ToString, with a WindowSite separator.
        /// </summary>
        public static PathSettings fhd(Exception exception)
        {
            var list = FormatMenuItem(exception).ToList();
            return new PathSettings
            {
                variableHandle = list[0].variableHandle,
                uriList = list[0].uriList,
                versionInstance = string.Join(WindowSite.FormatMenuItem(148953), from x in list
                                                                            select string.Format(WindowSite.FormatMenuItem(149062), x.variableHandle, x.uriList, x.versionInstance))
            };
        }

        /// <summary>
        /// The empty try with the work in finally keeps a thread abort from interrupting the
        /// upload. Every failure, including one from GenerateDockingPane, is ignored.
        /// </summary>
        public static void FormatMenuItem()
        {
            try
            {
            }
            finally
            {
                try
                {
                    FormatMenuItem(EditorOptions.ThreadHandler.GenerateDockingPane(), AspectResolver.variableHandle);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns a fresh AggregatingReporter; nothing is sent until it is disposed.
        /// </summary>
        public static DriveDesigner FormatMenuItem(string context)
        {
            return new AggregatingReporter(context);
        }

        /// <summary>
        /// Posts the summary trace under kind, followed by a dump upload when any exception in the
        /// tree is an OutOfMemoryException.
        /// </summary>
        public static void FormatMenuItem(Exception exception, MenuItemList kind = MenuItemList.uriList)
        {
            FormatMenuItem(fhd(exception).versionInstance, kind, exception);
            if (EnumerateExceptions(exception).Any(x => x is OutOfMemoryException))
            {
                FormatMenuItem();
            }
        }

        public static void FormatMenuItem(string filePath, AspectResolver target)
        {
            // Stays empty for any target other than variableHandle; new Uri("") then throws inside
            // the try, and nothing is uploaded.
            var requestUri = "";
            if (target == AspectResolver.variableHandle)
            {
                requestUri = EditorOptions.DumpUrl.Invoke();
            }
            try
            {
                var webClient = new WebClient();
                webClient.Headers.Add(WindowSite.FormatMenuItem(129940), EditorOptions.UserAgent.Invoke());
                // Sends the current user's default credentials to the endpoint.
                webClient.UseDefaultCredentials = true;
                webClient.UploadFile(new Uri(requestUri), filePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// With an exception, two posts are made. The first is the JSON from
        /// SymbolService.DeleteBitmap, marked as serialized; if producing that JSON throws, the
        /// error text is sent instead under kind versionInstance. The plain data is posted last in
        /// every case.
        /// </summary>
        public static void FormatMenuItem(string data, MenuItemList kind, Exception? exception = null)
        {
            if (exception != null)
            {
                try
                {
                    FormatMenuItem(JObject.FromObject(ns_Xcodeproj.SymbolService.DeleteBitmap(exception)).ToString(), kind, serialized: true);
                }
                catch (Exception ex)
                {
                    FormatMenuItem(WindowSite.FormatMenuItem(149004) + Environment.NewLine + ex.ToString(), MenuItemList.versionInstance, serialized: false);
                }
            }
            FormatMenuItem(data, kind, serialized: false);
        }

        /// <summary>
        /// Posts data as form fields to EditorOptions.ErrorUrl, together with the kind's label from
        /// dtb; serialized adds one more field. Any failure, whether in the network or the lookup,
        /// is swallowed, so reporting never throws to the caller.
        /// </summary>
        private static void FormatMenuItem(string data, MenuItemList kind, bool serialized)
        {
            try
            {
                var webClient = new WebClient();
                var values = new NameValueCollection();
                webClient.Headers.Add(WindowSite.FormatMenuItem(129940), EditorOptions.UserAgent.Invoke());
                values.Add(WindowSite.FormatMenuItem(129961), data);
                if (serialized)
                {
                    values.Add(WindowSite.FormatMenuItem(149029), WindowSite.FormatMenuItem(146669));
                }
                values.Add(WindowSite.FormatMenuItem(129974), dtb[kind]);
                webClient.UseDefaultCredentials = true;
                webClient.UploadValues(EditorOptions.ErrorUrl.Invoke(), WindowSite.FormatMenuItem(2536), values);
            }
            catch
            {
            }
        }
    }
}
