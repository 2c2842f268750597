/*
 * A view controller bound to a model type shows items of that type in its StubInfo view. The
 * constructors all run an empty ShowOptions hook. RebuildPage runs on the main thread: it points
 * the view's DoExtract callback at the given handler and passes the view to nativeShowOverride.
 * PublishDisk reads the view on the main thread, sets its attributes from the command type,
 * streams that type's items as TModel and hands a filtered sequence to the view's
 * UnregisterOutline.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using System.Threading;

using norbera.presenter;
using System.Collections.Concurrent;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
	public sealed class MenuScope<TModel> : NSViewController, 
		SolutionHelper, XmlFileSet, TemplateDictionary
		where TModel: DataViewModel, OptionsResolver
	{
		#region Constructores
		public MenuScope (IntPtr handle) : base (handle) { ShowOptions (); }

		[Export ("initWithCoder:")]
		public MenuScope (NSCoder coder) : base (coder) { ShowOptions (); }
		
		/// <summary>
		/// The nib name comes from MemoryDesigner.PublishResource(142552) and is loaded from the
		/// main bundle.
		/// </summary>
		public MenuScope () : base (MemoryDesigner.PublishResource (142552), NSBundle.MainBundle) { ShowOptions (); }
		private void ShowOptions ()
		{
		}

		#endregion

		#region Propiedades básicas
		/// <summary>
		/// Casts View on each access, so it throws InvalidCastException if the loaded view is not a
		/// StubInfo.
		/// </summary>
		public StubInfo outputEnabled => (StubInfo)this.View;

		IconHelper nextUri;
		public IconHelper nativeShowOverride {
			get => nextUri;
			set => nextUri = value;
		}
		#endregion

		#region Conexiones con el ViewModel
		public void RebuildPage (bool childOutput, DialogSite userDataHandle)
		{
			this.InvokeOnMainThread (() => {
				// Whenever the view invokes DoExtract, the handler is called with null.
				outputEnabled.DoExtract = () => userDataHandle (null);
				this.nativeShowOverride.DisconnectMenu(this.outputEnabled, userDataHandle, childOutput);
			});
		}
		#endregion

		public void PublishDisk (CommandType type, CancellationToken overflowHandler)
		{
			StubInfo buffer = null;
			// InvokeOnMainThread blocks until the lambda has run, so buffer is set before the next
			// line uses it.
			this.InvokeOnMainThread (() => buffer = this.outputEnabled);
			buffer.NagAttr = type.attributes;

			// The query is lazy, so selected is cleared only as UnregisterOutline enumerates the
			// sequence.
			var uniqueVisiblePropertyIds = type.BatchBuildStream(ActionLoader.JoinCommand(typeof(TModel)), overflowHandler).Select(d => { var model = d as TModel; model.selected = false; return model; });
			// Keeps a model if it has at least one attachment or a non-empty Message.
			var urlInitialized = uniqueVisiblePropertyIds.Where (model => (model != null && model.Attachments.Any()) || !string.IsNullOrEmpty(model.Message));
			buffer.UnregisterOutline(urlInitialized, ActionLoader.JoinCommand(typeof(TModel)).Named, overflowHandler);
		}

		/// <summary>
		/// True only when the tag equals the one ActionLoader returns for TModel.
		/// </summary>
		public bool OpenContext (DVMTagAttribute tagType) => tagType == ActionLoader.JoinCommand(typeof(TModel));
		public string EditOutline => "agregar.png";
	}
}
