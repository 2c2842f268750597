/*
 * Specialises Toolbox for Note view models and registers the class with the Objective-C runtime
 * under its exported name. The static constructor sets the shared variableHandle that
 * FormatMenuItem returns, before any instance exists. DeleteAddin returns View cast to
 * ServerLoader, so the loaded view must be of that type.
 */
using System;
using ObjCRuntime;
using Foundation;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	[Register ("NotesPreviewViewController")]
	public sealed class WindowConverter : Toolbox<ServerLoader, norbera.presenter.DataViewModels.Note>
	{
		static WindowConverter ()
		{
			variableHandle = "SortedNotes";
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

        public ServerLoader SearchCommand {
            get {
                // A direct cast, so a view of any other type throws instead of returning null.
                return (ServerLoader) View;
            }
        }

        protected override ServerLoader DeleteAddin()
        {
            return SearchCommand;
        }

        #endregion
	}
}
