/*
 * An abstract NSView base for a list panel that can be loaded from a nib, takes a list of T1 items
 * and reacts to a set of T2 objects, while subclasses supply the strings and the drawing hooks.
 * DeleteLine passes the incoming items to AttachBitmap and then to UncheckSelection, and then
 * resets the view on the main thread. ReduceEmulator(int, IEnumerable) chooses between a
 * single-item hook, a multi-item hook and a status message. It then reports the outcome through
 * CheckOutline on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using norbera.presenter;

namespace merged
{
    public abstract class CommandCollection<A, T1, T2> : NSView, LineDesigner, ConfigToken where A : NSView, ReferenceLoader<T1> where T1 : DataViewModel
    {
        private Action doExtract;
        private PathManager pathManager;

        protected abstract bool EditProject { get; }

        protected abstract string CheckRegistry { get; }

        protected abstract string UncheckPlugin { get; }

        protected abstract void UncheckSelection(IList<T1> items);

        protected abstract void CheckOutline(bool enabled, string message, int count);

        protected abstract void AttachBitmap(IList<T1> items);

        protected abstract void PrintDatabase(IEnumerable<T2> objects);

        protected abstract void CheckMenu(T2 item);

        protected abstract void FormatView();

        /// <summary>
        /// Static, so there is one value per closed generic type. ReduceEmulator() uses it both as
        /// the nib name and as the substring searched for in each loaded object's Description.
        /// </summary>
        protected static string nextLine = string.Empty;

        public CommandCollection()
        {
            // Every constructor installs empty delegates, so ResolveTextFile and DoExtract can be
            // invoked without a null check.
            ResolveTextFile = delegate
            {
            };
            doExtract = delegate
            {
            };
        }

        public CommandCollection(IntPtr handle) : base(handle)
        {
            ResolveTextFile = delegate
            {
            };
            doExtract = delegate
            {
            };
        }

        [Export("initWithCoder:")]
        public CommandCollection(NSCoder coder) : base(coder)
        {
            ResolveTextFile = delegate
            {
            };
            doExtract = delegate
            {
            };
        }

        /// <summary>
        /// Loads the nib and returns the first top-level object whose Description contains
        /// nextLine, cast to A. If nothing matches it returns default(A), which is null for a view
        /// type.
        /// </summary>
        public static A ReduceEmulator()
        {
            NSArray nSArray = new NSArray();
            bool flag = NSBundle.MainBundle.LoadNibNamed(CommandCollection<A, T1, T2>.nextLine, null, out nSArray);
            for (uint num = 0u; num < nSArray.Count; num += 1u)
            {
                IntPtr handle = nSArray.ValueAt(num);
                if (ObjCRuntime.Runtime.GetNSObject(handle).Description.Contains(CommandCollection<A, T1, T2>.nextLine))
                {
                    return ObjCRuntime.Runtime.GetNSObject<A>(handle);
                }
            }
            return default(A);
        }

        public event Action<bool> ResolveTextFile;

        public object[] SplitCommand
        {
            get
            {
                // Each read allocates a new empty array.
                return new object[0];
            }
        }

        public Action DoExtract
        {
            protected get
            {
                return doExtract;
            }
            set
            {
                doExtract = value;
            }
        }

        public PathManager sourceAttributes
        {
            get
            {
                return pathManager;
            }
            set
            {
                pathManager = value;
            }
        }

        /// <summary>
        /// AttachBitmap runs before UncheckSelection on the calling thread, and only the view reset
        /// is marshalled to the main thread. The panel always ends up disabled with the
        /// CheckRegistry message and a count of 0.
        /// </summary>
        public void DeleteLine(IList<T1> source)
        {
            AttachBitmap(source);
            UncheckSelection(source);
            base.InvokeOnMainThread(delegate
            {
               FormatView();
               CheckOutline(false, CheckRegistry, 0);
            });
        }

        protected void ReduceEmulator(int objectCount, IEnumerable<T2> objects)
        {
            // This local shadows the static field of the same name.
            bool nextLine = false;
            string empty = string.Empty;

            // A single object goes to CheckMenu whatever EditProject is. For example, 3 objects
            // with EditProject false and objectCount 3 give the message
            // string.Format(UncheckPlugin, 3) with enabled false.
            if (objects.Count() == 1)
            {
                CheckMenu(objects.Single());
                nextLine = true;
            }
            else
            {
                if (objects.Count() > 1 && EditProject)
                {
                    PrintDatabase(objects);
                    nextLine = true;
                }
                else
                {
                    empty = ((objectCount == 0) ? CheckRegistry : string.Format(UncheckPlugin, objectCount));
                    nextLine = false;
                }
            }
            // The closure captures the final values of the locals, so the UI call sees the branch
            // outcome even though it runs later.
            base.InvokeOnMainThread(delegate
            {
                CheckOutline(nextLine, empty, objectCount);
            });
        }
    }

}
