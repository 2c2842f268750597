using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using ObjCRuntime;

using norbera.presenter;

namespace merged
{
	public sealed class PartitionCollection<TMessageView> : NSViewController, ResourceTree, ConnectionInfo where TMessageView : DataViewModel, ViewDictionary 
	{
		public PartitionCollection (IntPtr handle) : base (handle)
		{
			RegisterPage ();
		}

		[Export ("initWithCoder:")]
		public PartitionCollection (NSCoder coder) : base (coder)
		{
			RegisterPage ();
		}

		public PartitionCollection () : base (DriveTree.CloseDisk(9103), NSBundle.MainBundle)
		{
			RegisterPage ();
		}

		void RegisterPage ()
		{

		}

		new public ImageFactory View {
			get { return (ImageFactory)base.View; }
		}

		/// <summary>
		/// Updates the view and then calls togglePM with true, both on the main thread.
		/// </summary>
		public void SortSolution(bool visible, Action<bool> togglePM) {

			InvokeOnMainThread (() => {

				View.CheckFile(visible);

				togglePM (true);

			});
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		PcitureFactory keywordsID;

		public PcitureFactory nativeShowOverride {
			get {
				return keywordsID;
			}
			set {
				keywordsID = value;
			}
		}

		/// <summary>
		/// Reads View on the main thread, then loads and filters the messages on the calling thread
		/// before handing them to the view.
		/// </summary>
		public void CheckFile (MethodSet ui)
		{
			ImageFactory view = null;
			InvokeOnMainThread (() => {
				view = View;
			});

			view.pa.DataIsNowEncrypted = ComponentFactory.CloseDisk (ui, LineService.idMap);
			Func<IEnumerable<DataViewModel>> getDVMMessages = ()=>{ return ui.CheckFile(IconService.CloseDisk(typeof(TMessageView)), MenuInvoker.keywordsID); };
			// Keeps only items that cast to TMessageView and carry at least one attachment or a
			// non-empty message.
			IEnumerable<TMessageView> messages = IconService.CloseDisk<TMessageView, DataViewModel> (getDVMMessages, RegisterPage, HasContent);

			view.DisposeDevice((IEnumerable<DataViewModel>)messages);
		}

		public bool DisposeDevice(DVMTagAttribute tag){
			return tag == IconService.CloseDisk(typeof(TMessageView));
		}

		public string CloseDisk {
			get {
				return DriveTree.CloseDisk(9068);
			}
		}

		static TMessageView RegisterPage(DataViewModel arg1) {
			return arg1 as TMessageView;
		}


		/// <summary>
		/// msg must be a TMessageView; any other type gives null and the member access throws. An
		/// empty attachment list with an empty message counts as no content.
		/// </summary>
		static bool HasContent(DataViewModel msg) { 
			var m = msg as TMessageView; 
			return m.Attachments != null 
				&& m.Attachments.Count > 0 
				|| m.Message != null
				&& m.Message.Length > 0;
		}
	}
}
