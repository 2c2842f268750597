using AppKit;
using Foundation;

namespace merged
{
    /// <summary>
    /// Pairs a view with its data; AppData stays null until something assigns it.
    /// </summary>
    public sealed class PaneManager {
							
        private NSView view;							
        private SolutionResolver appData;				
        public PaneManager (NSView paneView) { View = paneView; }		
        public NSView View {
            get { return view; }								
            set { view = value; }							
        }
        public SolutionResolver AppData {
            get { return appData; }							
            set { appData = value; }							
        }	
    }
}
