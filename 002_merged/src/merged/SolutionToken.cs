using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using QueueAttribute = norbera.services.QueueAttribute;

namespace merged
{
    public sealed class SolutionToken : BookmarkList
    {
		private ActivityTable urlInitialized;

		/// <summary>
		/// PublishResource needs an ActivityTable. For any other serializer type the as cast leaves
		/// the field null.
		/// </summary>
		public SolutionToken(DatabaseLoader serializer)
		{
			urlInitialized=serializer as ActivityTable;
		}
	
		public void JoinCommand()
		{
			SelectionTable.DeleteBitmap(() =>
			                         {
				                         var config=new ConfigTree();
				                         config.QuoteConfig += (DeviceToken.aku.mainView as StreamScope).UnregisterOutline;
				                         config.QuoteNode();
			                         });
		}

		public EmulatorService PublishResource(string exec, string name, string[] labels, BitmapEditor.DockingPaneInvoker[] panels, QueueAttribute stacktrace)
		{
			// labels and panels are paired by index, so panels needs at least labels.Length
			// entries, and extra panels are ignored. Three labels give three BitmapEditor items.
			var ret=urlInitialized.JoinCommand(new ActivityQueue()
			                                               {
				                                               userDataHandle=exec, 
				                                               idHandle=name, 
				                                               childOutput=stacktrace, 
				                                               managerAvailable=Enumerable.Range(0, labels.Length).Select(l => new BitmapEditor(labels[l], panels[l])).ToArray()
			                                               });
			return new EmulatorService
			       {
				       urlInitialized = ret.Item2,
				       userDataHandle = ret.Item1
			       };
		}
    }
}
