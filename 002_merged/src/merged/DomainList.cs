/*
 * A generic view controller that fills its AddinLoader view with items of type A. GenerateTemplate
 * builds a FunctionEditor helper, runs it on the main thread, and then copies the layout's
 * attributes into the view. It passes the helper's loader, CastItem and HasContent to
 * VectorTree.CopyAddin and gives the result to the view. FindDialog sends a completion to the main
 * thread in the same way.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using norbera.presenter;

namespace merged
{
	public sealed partial class DomainList<A> : global::AppKit.NSViewController, PcitureInfo, VectorInfo where A : norbera.presenter.DataViewModel, PackageStack
	{
		public DomainList(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public DomainList(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		public DomainList()
			: base(SelectionScope.CopyAddin(9666), NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		/// <summary>
		/// View must be an AddinLoader, because this direct cast throws InvalidCastException for
		/// any other view type.
		/// </summary>
		public AddinLoader get_DisposeStream()
		{
			return (AddinLoader)base.View;
		}

		public void FindDialog(bool flag, Action<bool> completion)
		{
			// The helper object carries the completion, the flag and this controller into the
			// main-thread call.
			base.InvokeOnMainThread(new DomainList<A>.ToolboxTree { callback = completion, flag = flag, owner = this }.CopyAddin);
		}

		public PaneTree nativeShowOverride { get; set; }

		public void GenerateTemplate(ControlLayout layout)
		{
			DomainList<A>.FunctionEditor functionEditor = new DomainList<A>.FunctionEditor();
			functionEditor.layout = layout;
			functionEditor.owner = this;
			functionEditor.view = null;
			// view starts null, and the lines below use it, so they depend on this main-thread
			// call having set it; InvokeOnMainThread waits for the call to finish.
			base.InvokeOnMainThread(new Action(functionEditor.CopyAddin));
			functionEditor.view.qv.attr = functionEditor.layout.get_attributes();
			Func<IEnumerable<DataViewModel>> func = new Func<IEnumerable<DataViewModel>>(functionEditor.LoadItems);
			IEnumerable<A> enumerable = VectorTree.CopyAddin<A, DataViewModel>(func, CastItem, HasContent);
			functionEditor.view.DisconnectComponent((IEnumerable<DataViewModel>)enumerable);
		}

		public bool DisconnectComponent(DVMTagAttribute tag)
		{
			// Compares with == against the tag VectorTree returns for type A.
			return tag == VectorTree.CopyAddin(typeof(A));
		}

		public string CopyAddin
		{
			get
			{
				return SelectionScope.CopyAddin(9631);
			}
		}

		private static A CastItem(norbera.presenter.DataViewModel model)
		{
			return model as A;
		}

		private static bool HasContent(norbera.presenter.DataViewModel model)
		{
			A item = model as A;
			// True when there is at least one attachment; otherwise true only for a non-empty
			// Message, so no attachments plus an empty message gives false.
			if (item.Attachments != null && item.Attachments.Count > 0)
			{
				return true;
			}
			return item.Message != null && item.Message.Length > 0;
		}

		private sealed partial class ToolboxTree
		{
			public ToolboxTree()
			{
			}

			internal void GenerateTemplate()
			{
				callback.Invoke(true);
			}

			internal Action<bool> callback;

			internal bool flag;

			internal DomainList<A> owner;
		}

		private sealed partial class FunctionEditor
		{
			public FunctionEditor()
			{
			}

			internal IEnumerable<DataViewModel> LoadItems()
			{
				// Asks the layout for the items that match A's tag, also passing
				// DiskResolver.activeQuery.
				return layout.GenerateTemplate(VectorTree.CopyAddin(typeof(A)), DiskResolver.activeQuery);
			}

			internal AddinLoader view;

			internal ControlLayout layout;

			internal DomainList<A> owner;
		}
	}
}
