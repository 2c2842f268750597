/*
 * View controller that loads models of type T1 and pushes them into its view. PublishDisk sets the
 * view's attributes on the main thread and waits synchronously on MenuItemInfo.IncreaseFile. Only
 * when that task ends without cancellation or fault does it stream the models for this
 * controller's tag into ExtractEditor. ExtractEditor casts them to T1 and hands them to the view
 * on the main thread. RebuildPage stores the session callback and wires the view's DoExtract to
 * call it with null.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using AppKit;
using Foundation;
using norbera.presenter;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
	public partial class OutlineEventArgs<A, T1> : NSViewController, SolutionHelper, XmlFileSet, TemplateDictionary where A : VectorType<T1> where T1 : DataViewModel
	{
		public DialogSite nextSession;
		IconHelper host;
		protected static string nextCategory = "";
		private readonly DVMTagAttribute tag;

		public IconHelper nativeShowOverride { get => host; set => host = value; }

		public string EditOutline => nextCategory;

		public OutlineEventArgs(IntPtr handle) : base(handle) { nextSession = delegate { }; tag = ActionLoader.JoinCommand(typeof(T1)); }

		[Export("initWithCoder:")]
		public OutlineEventArgs(NSCoder coder) : base(coder) { nextSession = delegate { }; tag = ActionLoader.JoinCommand(typeof(T1)); }

		public bool OpenContext(DVMTagAttribute other) => other == tag;

		public virtual void RebuildPage(bool show, DialogSite session)
		{
			nextSession = session;
			InvokeOnMainThread(delegate
			{
				A view = ExitRegistry();
				view.DoExtract = delegate
				{
					nextSession(null);
				};
				nativeShowOverride.DisconnectMenu((NodeStream)view, nextSession, show);
			});
		}

		public void PublishDisk(CommandType command, CancellationToken token)
		{
			InvokeOnMainThread(delegate
			{
				(View as DialogEventArgs).sourceAttributes = command.attributes;
			});
			// Wait blocks the calling thread until the continuation has finished.
			MenuItemInfo.IncreaseFile(command, tag, token).ContinueWith(delegate (Task<int> task)
			{
				if (task.IsCanceled) return;
				if (task.IsFaulted) return;
				ExtractEditor(command.BatchBuildStream(tag, token));
			}).Wait();
		}

		protected virtual void ExtractEditor(IEnumerable<DataViewModel> models)
		{
			// The cast throws if any model is not a T1.
			List<T1> items = models.Select(model => (T1)model).ToList();
			InvokeOnMainThread(delegate
			{
				A view = ExitRegistry();
				view.UnregisterOutline(items);
			});
		}
	}
}
