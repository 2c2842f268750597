using System.Linq;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using System.IO;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class ConfigEventArgs : BuilderDesigner
    {
		private static int urlInitialized;
		/// <summary>
		/// Builds a 330 by 253 ImageToken. The result is set inside the delegate and read after
		/// SelectionTable.DeleteBitmap returns, so it is null unless the delegate has run by then.
		/// </summary>
		public MenuTree PublishResource(QueueInfo queue, string text)
		{
			MenuTree result=null;
			SelectionTable.DeleteBitmap(delegate
			                                              {
				                                              // Only QueueInfo.userDataHandle reaches the else
				                                              // branch; every other value takes this one.
				                                              if (queue == QueueInfo.urlInitialized || queue != QueueInfo.userDataHandle)
				                                              {
					                                              result = new ImageToken(new CGRect(0, 0, 330, 253), (command, output) => { PathSet.UncheckEditor(command, output, PathStream.TestBuilder, CancellationToken.None); }, (command, registry, index, token) => MenuItemInfo.IncreaseFile(command, registry, token));
				                                              }
				                                              else
				                                              {
					                                              // Progress with an exCount of zero or less is not
					                                              // passed on, so the caller sees only positive
					                                              // counts.
					                                              result = new ImageToken(new CGRect(0, 0, 330, 253), (command, output) => { PathSet.UncheckEditor(command, progress => { if (progress.exCount > 0) output(progress); }, PathStream.TestBuilder, CancellationToken.None); }, (command, registry, index, token) => MenuItemInfo.IncreaseFile(command, registry, token));
				                                              }
			                                              });
			return result;
		}
	
		/// <summary>
		/// Each call returns a new array of new instances. The three DriveSite entries differ only
		/// in valuesCache.
		/// </summary>
		public SolutionHelper[] JoinCommand()
		{
			SolutionHelper[] helpers=null;
			SelectionTable.DeleteBitmap(delegate
			                                              {
				                                              helpers=new SolutionHelper[] 
				                                                        {
					                                                        new MenuScope<Sms>(),
					                                                        new MenuScope<WhatsAppMessage>(),
					                                                        new MenuScope<WeChatMessage>(),
					                                                        new MenuScope<KikMessage>(),
					                                                        new MenuScope<ViberMessage>(),
					                                                        new MenuScope<SnapchatMessage>(),
					                                                        new MenuScope<LineMessage>(),
					                                                        new MenuScope<FacebookMessage>(),
					                                                        new MenuScope<HikeMessage>(),
					                                                        new MenuScope<HikePost>(),
					                                                        new MenuScope<TinderMessage>(),
					                                                        new SelectionInvoker(),
					                                                        new ProcessDesigner(),
					                                                        new DriveSite(){valuesCache= PaneResolver.urlInitialized},
					                                                        new DriveSite(){valuesCache= PaneResolver.userDataHandle},
					                                                        new DriveSite(){valuesCache= PaneResolver.childOutput},
					                                                        new DockingPaneDesigner(),
					                                                        new WindowConverter(),
					                                                        new EditorStack(),
					                                                        new DriveService(),
					                                                        new Solution()
				                                                        };
			                                              }
				);
			return helpers;
		}
	
		public bool DisposeOutline(out string folders, string text, string prompt)
		{
			// Out parameters cannot be used inside an anonymous method, so the picker writes to
			// the local folder, which is copied out after the dialog.
			folders = "";
			var result = false;
			string folder = "";
			SelectionTable.DeleteBitmap(delegate
				{
					var panel = NSOpenPanel.OpenPanel;
					panel.CanChooseDirectories = true;
					panel.CanChooseFiles = false;
					panel.CanCreateDirectories = true;
					panel.Directory = text;
					panel.Prompt = prompt;
					// 1 is the OK response. On cancel the method returns false with an empty
					// folder.
					if (panel.RunModal() == 1)
					{
						folder = panel.Url.Path;
						result = true;
					}
					else
					{
						result = false;
					}
				});
			folders = folder;
			return result;
		}
	
		/// <summary>
		/// Lets the user pick several files. On cancel, files is an empty array.
		/// </summary>
		public bool DeleteBitmap(out string[] files, string filter, string dialogTitle)
		{
			string[] fileNames = new string[0];
			bool result = false;
			SelectionTable.DeleteBitmap(delegate
			                {
				var panel = NSOpenPanel.OpenPanel;
				panel.CanChooseDirectories = false;
				panel.CanChooseFiles = true;
				panel.CanCreateDirectories = false;
				panel.AllowsMultipleSelection = true;
				panel.Title = dialogTitle; 
				if (panel.RunModal() == 1)
				{
					fileNames = panel.Urls.Select(u => u.Path).ToArray();
					result = true;
				}
			});
			files = fileNames;
			return result;
		}
		/// <summary>
		/// Picks a single file. Output is an empty string when the dialog is cancelled.
		/// </summary>
		public bool QuoteBookmark(out string output, string filter, string dialogTitle)
		{
			string folder = "";
			bool result = false;
			SelectionTable.DeleteBitmap(delegate
			                {
				var panel = NSOpenPanel.OpenPanel;
				panel.CanChooseDirectories = false;
				panel.CanChooseFiles = true;
				panel.CanCreateDirectories = false;
				panel.Title = dialogTitle;
				if (panel.RunModal() == 1)
				{
					folder = panel.Url.Path;
					result = true;
				}
			});
			output = folder;
			return result;
		}

		public bool AddDomain(out string ret, string filter, string saveDialogTitle, string stateFile)
		{
			string r = "";
			bool flag = false;
			SelectionTable.DeleteBitmap(delegate
			                {
				var panel = NSSavePanel.SavePanel;
				
				panel.CanCreateDirectories = true;
				// The save dialog opens in the folder that holds stateFile.
				panel.Directory = Path.GetDirectoryName(stateFile);
				panel.Title = saveDialogTitle;
				if (panel.RunModal() == 1)
				{
					r = panel.Url.Path;
					flag = true;
				}
				else
				{
					flag = false;
				}
			});
			ret = r;
			return flag;
		}
		
		public void UncheckEditor(bool state)
		{
		}
    }
}
