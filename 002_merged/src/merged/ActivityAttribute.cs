/*
 * Builds and refreshes the entries shown through a TemplateSettings object: one set of entries
 * from TextFileList values and another from PageLoader values, each pairing two resource strings
 * with an action. UpdateLine must supply the serializer, settings and node helper before OrderPane
 * or PublishDisk run, because both use them without checks. OrderPane stores the page kinds and
 * builds their entries with no command, so two kinds get no action. PublishDisk later rebuilds the
 * entries bound to a command, under a lock, and only when the command changes. Four Action fields
 * act as events with lock-free add and remove, and each entry keeps the value an event had when
 * the entry was built.
 */
using norbera.presenter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
    public class ActivityAttribute : XmlFileSet, TemplateDictionary
    {
        /// <summary>
        /// Backing fields for the four events; the constructor sets each to a no-op delegate, so an
        /// entry built before anyone subscribes still gets a callable handler.
        /// </summary>
        private Action urlInitialized;
        private Action userDataHandle;
        private Action childOutput;
        private Action idHandle;
        private TemplateSerializer managerAvailable;
        private TemplateSettings outputEnabled;
        private NodeHelper rootAddress;

        /// <summary>
        /// Page kinds from the last OrderPane call; PublishDisk rebuilds from these, so OrderPane
        /// has to run before a command change.
        /// </summary>
        private IList<PageLoader> candidateContent;

        /// <summary>
        /// Lock object used only by PublishDisk to serialize command changes.
        /// </summary>
        private object parentReason;

        /// <summary>
        /// Last command applied by PublishDisk; it starts at its default, so a first call with that
        /// same default value changes nothing.
        /// </summary>
        private CommandType queryHandle;

        public ActivityAttribute()
        {
            urlInitialized = delegate { };
            userDataHandle = delegate { };
            childOutput = delegate { };
            idHandle = delegate { };
            parentReason = new object();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void add_urlInitialized(Action a)
        {
            Action currentDelegate = urlInitialized;
            Action originalDelegate;

            // Retry loop: combine with the snapshot, then swap it in only if the field still holds
            // that snapshot. If another thread changed the field meanwhile, CompareExchange
            // returns the newer value and the combine is redone from it, so no concurrent
            // subscription is lost.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Combine(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.urlInitialized, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void remove_urlInitialized(Action a)
        {
            Action currentDelegate = urlInitialized;
            Action originalDelegate;

            // Same compare-and-swap loop as the add accessor, using Delegate.Remove; removing a
            // handler that was never added leaves the delegate unchanged.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Remove(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.urlInitialized, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void add_userDataHandle(Action a)
        {
            Action currentDelegate = userDataHandle;
            Action originalDelegate;

            // Same compare-and-swap pattern, applied to the userDataHandle field.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Combine(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.userDataHandle, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void remove_userDataHandle(Action a)
        {
            Action currentDelegate = userDataHandle;
            Action originalDelegate;

            // Same compare-and-swap removal, applied to the userDataHandle field.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Remove(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.userDataHandle, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void add_childOutput(Action a)
        {
            Action currentDelegate = childOutput;
            Action originalDelegate;

            // Same compare-and-swap pattern, applied to the childOutput field.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Combine(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.childOutput, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void remove_childOutput(Action a)
        {
            Action currentDelegate = childOutput;
            Action originalDelegate;

            // Same compare-and-swap removal, applied to the childOutput field.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Remove(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.childOutput, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void add_idHandle(Action a)
        {
            Action currentDelegate = idHandle;
            Action originalDelegate;

            // Same compare-and-swap pattern, applied to the idHandle field.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Combine(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.idHandle, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void remove_idHandle(Action a)
        {
            Action currentDelegate = idHandle;
            Action originalDelegate;

            // Same compare-and-swap removal, applied to the idHandle field.
            do
            {
                originalDelegate = currentDelegate;
                Action newDelegate = (Action)Delegate.Remove(originalDelegate, a);
                // Use Interlocked.CompareExchange to update the delegate
                currentDelegate = Interlocked.CompareExchange(ref this.idHandle, newDelegate, originalDelegate);
            } while (!ReferenceEquals(currentDelegate, originalDelegate));
        }

        /// <summary>
        /// Stores the collaborators. It must run before OrderPane, PublishDisk or DetachStub, which
        /// dereference them directly; calling it again affects only later calls.
        /// </summary>
        public void UpdateLine(TemplateSerializer a, TemplateSettings b, NodeHelper d)
        {
            managerAvailable = a;
            outputEnabled = b;
            rootAddress = d;
        }

        public void OrderPane(IList<TextFileList> a, IList<PageLoader> b, string d, string e, Action i, List<TextFileList> s)
        {
            candidateContent = b;

            // The editor call runs only when both strings are given; the two-argument overload
            // passes nulls, so it always skips this step.
            if (d != null && e != null)
            {
                rootAddress.UncheckEditor(d, e, i);
            }

            // Each TextFileList value becomes an entry through AddDomain, with s naming the values
            // to report as TextFileList.urlInitialized; Select is lazy, so entries are built only
            // as SearchToolbar enumerates them.
            outputEnabled.SearchToolbar(a.Select(t => StubDesigner.AddDomain(t, managerAvailable, s)));
            // Pages are built with a null command, so the childOutput and idHandle kinds get no
            // action until PublishDisk rebuilds them; ToList fixes the entries together with the
            // event delegates current at this moment.
            outputEnabled.CloseEditor(candidateContent.Select(page => ConnectToolbar(page, null)).ToList());
            outputEnabled.UncheckSelection = false;
        }

        public void OrderPane(IList<TextFileList> a, IList<PageLoader> b)
        {
            OrderPane(a, b, null, null, null, null);
        }

        public void PublishDisk(CommandType a, CancellationToken b)
        {
            // Checked before taking the lock to skip waiting when already cancelled, and again
            // inside because cancellation may arrive while blocked on the lock.
            b.ThrowIfCancellationRequested();

            lock (parentReason)
            {
                b.ThrowIfCancellationRequested();

                // Passing the same command twice is a no-op, so repeated calls don't rebuild the
                // pages.
                if (a != queryHandle)
                {
                    queryHandle = a;

                    // Example: switching to OptionsLayout.urlInitialized only sets
                    // UncheckSelection to false and leaves the entries as last built; any other
                    // command sets it true, rebuilds every stored page with that command, then
                    // calls JoinWindow.
                    if (a == OptionsLayout.urlInitialized)
                    {
                        outputEnabled.UncheckSelection = false;
                    }
                    else
                    {
                        outputEnabled.UncheckSelection = true;
                        outputEnabled.CloseEditor(candidateContent.Select(d => ConnectToolbar(d, a)).ToList());
                        DetachStub();
                    }
                }
            }
        }

        /// <summary>
        /// Accepts every argument.
        /// </summary>
        public bool OpenContext(DVMTagAttribute a)
        {
            return true;
        }

        public string EditOutline => "";

        public void DetachStub()
        {
            outputEnabled.JoinWindow();
        }

        /// <summary>
        /// Maps a page kind to an entry. Two kinds get urlInitialized, one gets userDataHandle, the
        /// childOutput and idHandle kinds get those events, and the remaining two depend on the
        /// command; any other value throws ArgumentException. Delegates are immutable, so each
        /// entry keeps the event's invocation list at build time, and later add or remove calls
        /// don't reach entries already built.
        /// </summary>
        private StubDesigner ConnectToolbar(PageLoader a, CommandType b)
        {
            // Per-call caches: each holds the callback created on the first run of its action, so
            // repeated runs of the same entry hand the same instance to DisposeOutline.
            ContextEventArgs keyEvent = null;
            ContextEventArgs noMoreStrings = null;

            PageLoader pageLoader = a;
            switch (pageLoader)
            {
                case PageLoader.urlInitialized:
                    return new StubDesigner(
                    MemoryDesigner.PublishResource(16021),
                    MemoryDesigner.PublishResource(16034), childOutput);
                case PageLoader.userDataHandle:
                    return new StubDesigner(
                    MemoryDesigner.PublishResource(16047),
                    MemoryDesigner.PublishResource(16060), idHandle);
                case PageLoader.childOutput:
                    // With a null command this entry has no action; otherwise running it passes
                    // DisposeOutline a callback that calls CleanProject on the command cast to
                    // PathSettings.
                    return new StubDesigner(MemoryDesigner.PublishResource(16091), MemoryDesigner.PublishResource(16106)
                    , b == null ? null : (Action)delegate
                    {
                        TextFileFactory tf = DeviceToken.aku.threadHandler;
                        ContextEventArgs ct;

                        ct = keyEvent ?? (keyEvent = () =>
                        {
                            (b as PathSettings).CleanProject();
                        });

                        tf.DisposeOutline(ct);
                    });
                case PageLoader.idHandle:
                    // Same shape as the previous case, but the callback calls AllocateDrive and is
                    // cached in noMoreStrings.
                    return new StubDesigner(MemoryDesigner.PublishResource(16121), MemoryDesigner.PublishResource(16138), b == null ? null : (Action)delegate
                    {
                        TextFileFactory tf = DeviceToken.aku.threadHandler;
                        ContextEventArgs ct;

                        ct = noMoreStrings ?? (noMoreStrings = () =>
                        {
                            (b as PathSettings).AllocateDrive();
                        });

                        tf.DisposeOutline(ct);
                    });
                case PageLoader.managerAvailable:
                    return new StubDesigner(MemoryDesigner.PublishResource(1626), MemoryDesigner.PublishResource(16155), urlInitialized);
                case PageLoader.outputEnabled:
                    return new StubDesigner(MemoryDesigner.PublishResource(16196), MemoryDesigner.PublishResource(16221), urlInitialized);
                case PageLoader.rootAddress:
                    return new StubDesigner(MemoryDesigner.PublishResource(16021), MemoryDesigner.PublishResource(16264), userDataHandle);
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Immutable entry holding a resource-based name and title plus the action that
        /// DeleteBitmap runs.
        /// </summary>
        private sealed class StubDesigner : DeploymentLoader
        {
            private string svgName;
            private string title;
            private readonly Action handler;

            public StubDesigner(string svgName, string title, Action a)
            {
                SvgName = svgName;
                Title = title;
                handler = a;
            }

            public string SvgName { get => svgName; private set => svgName = value; }

            public string Title { get => title; private set => title = value; }

            /// <summary>
            /// Resource strings per TextFileList value: name, line label and the state passed to
            /// the tracker. Only the five listed keys exist, so AddDomain throws
            /// KeyNotFoundException for any other value, including TextFileList.urlInitialized;
            /// only the idHandle label goes through FreeDevice.
            /// </summary>
            private static readonly Dictionary<TextFileList, (string svgName, string lineName, string state)> svgStateMappings = new Dictionary<TextFileList, (string svgName, string lineName, string state)>()
            {
                [TextFileList.managerAvailable] = (MemoryDesigner.PublishResource(16309), MemoryDesigner.PublishResource(16328), MemoryDesigner.PublishResource(16349)),
                [TextFileList.idHandle] = (MemoryDesigner.PublishResource(16374), DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(16385)), MemoryDesigner.PublishResource(16406)),
                [TextFileList.outputEnabled] = (MemoryDesigner.PublishResource(16429), MemoryDesigner.PublishResource(16438), MemoryDesigner.PublishResource(16461)),
                [TextFileList.userDataHandle] = (MemoryDesigner.PublishResource(16494), MemoryDesigner.PublishResource(16511), MemoryDesigner.PublishResource(16528)),
                [TextFileList.childOutput] = (MemoryDesigner.PublishResource(16555), MemoryDesigner.PublishResource(16568), MemoryDesigner.PublishResource(16583))
            };

            public static StubDesigner AddDomain(TextFileList a, TemplateSerializer b, List<TextFileList> d)
            {
                var (svgName, lineName, state) = svgStateMappings[a];
                var originalOp = a;

                // Example: a = idHandle with d = [idHandle] keeps idHandle's strings but reports
                // TextFileList.urlInitialized to QuoteVector; a null d, or one without a, keeps a.
                if (d != null)
                {
                    if (d.Contains(originalOp))
                    {
                        originalOp = TextFileList.urlInitialized;
                    }
                }

                return new StubDesigner(
                    svgName,
                    lineName,

                    delegate
                    {
                        // Runs when the entry fires: the serializer gets the possibly substituted
                        // value with a's strings, then the tracker gets a's state string.
                        b.QuoteVector(originalOp, svgName, lineName);
                        EditorOptions.Tracker.CheckPage(state);
                    }
                );
            }

            /// <summary>
            /// Invokes the stored action; for the childOutput and idHandle page kinds built without
            /// a command it is null, so this throws NullReferenceException until PublishDisk
            /// rebuilds those entries with a command.
            /// </summary>
            public void DeleteBitmap()
            {
                handler();
            }
        }
    }
}
