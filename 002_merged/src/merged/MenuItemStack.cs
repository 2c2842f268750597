/*
 * Exports the attachments of view models of type A, which must also be OptionsResolver items, into
 * the folder JoinRegistry. ShowAddin collects every attachment from the items, then starts one
 * task per attachment. Each task opens the attachment's two streams and inspects the first one. If
 * the content is recognised, the task rewrites the attachment's URL extension to match it.
 * Progress is reported under a shared lock as tasks finish. After all tasks end, the DialogList
 * items are written into the same folder as UTF-8.
 */
namespace merged {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection.Emit;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	[ComponentStream (1, false, false, 0)]
	sealed class MenuItemStack<A>: ProjectSerializer where A: norbera.presenter.DataViewModel, OptionsResolver {
		readonly String lineCollection;
		public MenuItemStack ()
		{
			var z = ActionLoader.JoinCommand (typeof (A));
			// The display name is the tag's Named value when A carries the same tag as Sms; for
			// any other type, a resource string is appended to it.
			lineCollection = z == ActionLoader.JoinCommand (typeof (norbera.presenter.DataViewModels.Sms))? z.Named: z.Named + MemoryDesigner.PublishResource (74243);
		}
		public override String DisableComponent
		{
			get { return lineCollection;}
		}
		public override String TestConnection
		{
			get { return EditOutline;}
		}
		/// <summary>
		/// Swaps the extension of the last path segment for x, joined by a resource string. For
		/// example, "dir/a.jpg" with x "png" gives c=3, q="/a.jpg", w=2 and n="jpg", so the result
		/// is "dir/a", the joiner, then "png". A path with no extension comes back unchanged unless
		/// complete is true, in which case x is simply appended.
		/// </summary>
		static String QuoteNode (String pz, String x, bool complete = false)
		{
			var c = pz.LastIndexOfAny (new[] { '/', '\\' });
			var q = pz.Substring (c >= 0? c: 0);
			var w = q.LastIndexOf ('.');
			var n  = w != -1 && w != q.Length -1? q.Substring (w +1): "";
			return n == ""&&!complete? pz: pz.Substring (0, pz.Length - n.Length - (w == -1? 0: 1)) + MemoryDesigner.PublishResource (2222) + x;
		}
		public override String
		EditOutline
		{
			get { return MemoryDesigner.PublishResource (18635);}
		}
		protected override norbera.presenter.DVMTagAttribute [] 
		UnregisterPane
		{
			get {
				return new[] { ActionLoader.JoinCommand (typeof (A))};
			}
		}
		public override void ShowAddin (norbera.presenter.DataViewModel [] a)
		{
			var l = AssemblyConverter.AttachFile <OptionsResolver, norbera.presenter.DataViewModel> (a, x => x as OptionsResolver);
			if (!Directory.Exists (JoinRegistry)) {
				var dz = Directory.CreateDirectory (JoinRegistry);
			}
			var n = l.SelectMany (y => y.Attachments);
			// Continuations can run at once, so the counter z is guarded by lk. Each finished task
			// reports z/q as a fraction.
			var lk = new object ();
			var z = 0;
			var q = n.Count ();
			Action <Task> ap = tk => {
				lock (lk) {
					var dfg = z +1;
					z =dfg;
					HideMemory (((float)dfg) / q);
				}
			};
			OpenProcess (0);
			ViewPackage (false);
			Task.WaitAll (n.Select (at => Task.Factory.StartNew (() => {
				var y = CloseDevice (at.childOutput);
				var zd = CloseDevice (at.idHandle);
				// Waits for the first stream, then passes it to content detection. When detection
				// returns rootFont, the URL keeps its current extension.
				var s = y.Result;
				var r =BookmarkCollection.PublishResource (s);
				if (r != PcitureStream.rootFont) {
					at.urlInitialized = QuoteNode (at.urlInitialized, r.Extension, false);
				}
				// Both streams are read to their end even though their content is discarded.
				s.CopyTo (Stream.Null);
				zd.Result.CopyTo (Stream.Null);
			}).ContinueWith (ap)).ToArray ());
			ReplaceEmulator (null);
			BuildServer (null);
			OpenProcess (1);
			ViewPackage (true);
			// Only after every attachment task has finished are the items that are DialogList
			// passed to the writer.
			var d = DomainSite.UpdateMethod (AssemblyConverter.AttachFile <DialogList, norbera.presenter.DataViewModel> (a, x => x as DialogList));
			var bd = FormCollection.DisposeOutline (JoinRegistry, d, Encoding.UTF8, u => { });
		}
		Task <Stream> CloseDevice (IconService vm)
		{
			if (vm == null) {
				var bos = new TaskCompletionSource <Stream> ();
				bos.SetResult (Stream.Null);
				return bos.Task;
			}
			XmlFileInfo.userDataHandle.LoadActivity (vm);
			return vm.OpenServer (CancellationToken.None);
		}
		public override AssistantLoader ExitBitmap (CommandType forceAbsoluteAttachments)
		{
			// Takes the base result and replaces its urlInitialized with two resource strings.
			var n = base.ExitBitmap (forceAbsoluteAttachments);
			n.urlInitialized = new[] { MemoryDesigner.PublishResource (74287), MemoryDesigner.PublishResource (74326)};
			return n;
		}
	}
}
