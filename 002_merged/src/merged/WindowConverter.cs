/*
 * Registers a view controller with the Objective-C runtime under NotesPreviewViewController,
 * specialized for ActionQueue views and Note data. Its three constructors, from a native handle, a
 * coder or a name string, each run the same Initialize step, and the base gets its typed view
 * through ExitRegistry.
 */
using System;
using ObjCRuntime;
using Foundation;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	[Register ("NotesPreviewViewController")]
	public sealed class WindowConverter : OutlineEventArgs<norbera.view.ActionQueue, norbera.presenter.DataViewModels.Note>
	{
		static WindowConverter ()
		{
			// Runs once, before the first instance is built or any static member is used.
			nextCategory = "SortedNotes";
		}

		public WindowConverter (IntPtr handle) : base (handle)
		{ 
			Initialize (); 
		}

		[Export ("initWithCoder:")]
		public WindowConverter (NSCoder coder) : base (coder)
		{ 
			Initialize (); 
		}

		public WindowConverter () : base ("NotesPreviewViewController")
		{ 
			Initialize (); 
		}

		void Initialize ()
		{
		}

        #region Overrides

        /// <summary>
        /// Cast throws when the loaded view is not an ActionQueue.
        /// </summary>
        public norbera.view.ActionQueue SearchCommand {
            get {
                return (norbera.view.ActionQueue) View;
            }
        }

        /// <summary>
        /// Routes through SearchCommand, so the same cast rule applies to whatever the base does
        /// with this view.
        /// </summary>
        protected override norbera.view.ActionQueue ExitRegistry()
        {
            return SearchCommand;
        }

        #endregion
	}
}
