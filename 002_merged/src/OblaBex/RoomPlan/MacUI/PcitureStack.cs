/*
 * Wraps an EmulatorDictionary created at construction and forwards configuration, status and close
 * calls to it. Each delegate setter stores its value and passes it on at once. ReplaceConfig
 * passes both delegates again before forwarding, so the inner object holds the latest ones.
 */
using System;
using AppKit;
using Foundation;
using merged;

namespace OblaBex.RoomPlan.MacUI
{
	public sealed class PcitureStack : CommandSite
	{
		private Action<DiskTree> nagAction;
		private ActivityHelper<string> LinkCase;

		public PcitureStack()
		{
            CurrentNag = new EmulatorDictionary();
		}

		public void ReplaceConfig(Activity updateInfo)
		{
		    CurrentNag.ColumnAction = Controller;
            CurrentNag.LinkAction = Link;
            CurrentNag.ReplaceConfig( updateInfo);
		}

		public void SplitQueue(bool inProgress, string errorMsg)
		{
            CurrentNag.SplitQueue(inProgress, errorMsg);
		}

		public void Close()
		{
			// Close goes through ResourceType.EditMenuItem instead of being called directly.
			ResourceType.EditMenuItem(CurrentNag.Close);
		}

		public Action<DiskTree> ColumnAction 
		{ 
			set 
			{ 
				nagAction = value;
			    CurrentNag.ColumnAction = Controller;
			}
		}

		private Action<DiskTree> Controller
		{
			get { return nagAction; }
		}

		public ActivityHelper<string> LinkAction { set { LinkCase = value; CurrentNag.LinkAction = Link; } }

		private ActivityHelper<string> Link
		{
			get { return LinkCase; }
		}

	    private CommandSite CurrentNag { get; set; }
    }
}
