/*
 * Exports each record of type A: ShowAddin groups the view models, flattens their attachments and
 * runs ExtractionState.GetErrors on each as a parallel task, reporting progress as tasks finish.
 * Once every task is done it reports completion, builds transcripts from the groups and writes
 * them in UTF-8 into JoinRegistry. ExtractionState holds the shared counter, its lock and the
 * progress callback.
 */
using merged;

namespace norbera.mac
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[ComponentStream(1, false, false, 0)]
	sealed partial class DriveSite<A> : MethodService where A : DataViewModel, OptionsResolver
	{
		#region Parameters
		private readonly string fName;

		#endregion
		public DriveSite()
		{
			var a = AspectSite.ResolveTextFile(typeof(A));
			// Sms keeps its plain name; every other type gets the text resource appended.
			fName = a == AspectSite.ResolveTextFile(typeof(Sms)) ? a.Named : a.Named + MenuScope.ResolveTextFile(45791);
		}

		#region Common Imports Operations

		public override string DisableComponent
		{
			get { return fName; }
		}


		public override string TestConnection
		{
			get { return EditOutline; }
		}

		/// <summary>
		/// Example: "dir/file.txt" with path "x" gives "dir/file-x". With no extension the name is
		/// returned unchanged unless isSource is set; then "a." with "x" gives "a-x".
		/// </summary>
		private static string ExtractDirectory(string name, string path, bool isSource = false)
		{
			var exceptLastIndex = name.LastIndexOfAny(new[] { '/', '\\' });

			// Starting at the last separator means dots inside directory names are never taken as
			// an extension.
			var from = exceptLastIndex < 0 ? 0 : exceptLastIndex;

			var longname = name.Substring(from);

			var lastIndexOfPoint = longname.LastIndexOf('.');

			// A trailing dot does not count as an extension.
			var exceptLastIndexaAsDoint = lastIndexOfPoint != -1 && lastIndexOfPoint != longname.Length - 1;

			var extension = exceptLastIndexaAsDoint ? longname.Substring(lastIndexOfPoint + 1) : "";

			if (extension == "" && !isSource) return name;

			return name.Substring(0, name.Length - extension.Length - (lastIndexOfPoint == -1 ? 0 : 1)) + "-" +
			       path;
		}

		public override string EditOutline
		{
			get { return MenuScope.ResolveTextFile(45320); }
		}

		protected override DataVM[] UnregisterPane { get { return new[] { AspectSite.ResolveTextFile(typeof(A)) }; } }

		public override void ShowAddin(DataViewModel[] fileVMs)
		{
			var all = new ExtractionState();
			all.modelParent = this;
			var models = norbera.presenter.AssemblyConverter.AttachFile<OptionsResolver, DataViewModel>(fileVMs, vm => vm as OptionsResolver);
			// The output folder must exist before the transcripts are written into it.
			if (!Directory.Exists(JoinRegistry))
			{
				var dir = Directory.CreateDirectory(JoinRegistry);
			}

			var tasks = models.SelectMany(g => g.Attachments);
			all.errorsLock = new object();
			all.oldCurrent = 0;
			// If there are no attachments, no continuation runs, so the division by zero in the
			// callback is never reached.
			all.totalFiles = tasks.Count();
			all.actionToApply = t =>
			{
				// The lock keeps concurrent continuations from losing increments. For example,
				// four tasks report 0.25, 0.5, 0.75 and 1.
				lock (all.errorsLock)
				{
					this.HideMemory(++all.oldCurrent / (float)all.totalFiles);
				}
			};

			this.HideMemory((float)0);
			this.ViewPackage((bool)false);
			// Blocks until every continuation, not just every extraction, has finished.
			Task.WaitAll(tasks.Select(b => all.GetErrors(b)).ToArray());
			ReplaceEmulator(null);
			BuildServer(null);
			this.HideMemory((float)1);
			this.ViewPackage((bool)true);
			var transcripts = DomainSite.UpdateMethod(models);
			// The error callback passed here is empty.
			var results = FormCollection.DisposeOutline(JoinRegistry, transcripts, System.Text.Encoding.UTF8, e => { });
		}

		private Task<Stream> ExtractTo(SolutionSet filename)
		{
			// A null entry yields an already completed empty stream, so callers can treat every
			// result alike.
			if (filename == null)
			{
				var empty = new TaskCompletionSource<Stream>();
				empty.SetResult(Stream.Null);
				return empty.Task;
			}
			FunctionContext.ya.EditProject(filename);
			// Uses CancellationToken.None, so this read cannot be cancelled.
			return filename.ListCondition(CancellationToken.None);
		}




		public override ContextService ViewEditor(DockingPaneList fileVMs)
		{
			var result = base.ViewEditor(fileVMs);
			// Replaces any nextLine value the base result set.
			result.nextLine = new[] { "Library Formats", "Instant messages" };
			return result;
		}

		partial class ExtractionState
		{
			public object errorsLock;
			public int oldCurrent;
			public int totalFiles;

			public Action<Task> actionToApply;
			public DriveSite<A> modelParent;

			public Task GetErrors(AspectFactory filename)
			{
				// ContinueWith without options runs actionToApply once Color ends, whether it
				// completed or faulted, and the continuation is the task returned.
				return Task.Factory.StartNew(() => this.Color(filename)).ContinueWith(actionToApply);
			}
		}

		#endregion
	}
}
