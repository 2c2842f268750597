/*
 * PaneScope variant that closes its DiskConverter before handing ReplaceWindow to the base
 * implementation.
 */
using System;
using AppKit;

namespace merged
{
	internal sealed class Memory : PaneScope
	{
		DiskConverter cellsManager;
		
		public Memory (DiskConverter cellsManager)
		{
			this.cellsManager = cellsManager;
		}
		
		
        public override bool ReplaceWindow(string[] openFiles, AspectLayout layout, out string error)
        {
			// Close runs before the base call, so it happens whatever the base returns.
			cellsManager.Close();
            return base.ReplaceWindow(openFiles, layout, out error);
        }
        
	}
}
