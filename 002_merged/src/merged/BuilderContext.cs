using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// A source of records (a device's or an opened backup's): the kinds it offers are tied to
	/// sections by UpdateMethod (childOutput), and a section is read through its script reader
	/// (OptionsEventArgs.childOutput) from the files userDataHandle finds. Written from its
	/// callers: ConditionAttribute, ProcessStream, PathSettings, and FunctionStream, which does
	/// the caching.
	/// </summary>
	public abstract class BuilderContext
	{
		/// <summary>The source these records belong to.</summary>
		protected readonly CommandType urlInitialized;
		/// <summary>Its files.</summary>
		protected readonly AddinDictionary userDataHandle;
		protected readonly FunctionStream childOutput;

		protected BuilderContext(CommandType owner, AddinDictionary files)
		{
			urlInitialized = owner;
			userDataHandle = files;
			childOutput = new FunctionStream(AspectEventArgs.outputEnabled, TestBuilder, DisposePackage, NavigateDisk, owner.attributes);
			UpdateMethod();
		}

		/// <summary>Where the records' locations come from.</summary>
		protected abstract LineToken UncheckQueue();

		/// <summary>Ties each kind to its section (childOutput.JoinSelection).</summary>
		protected abstract void UpdateMethod();

		/// <summary>The file at path, as the records refer to it.</summary>
		public abstract ConditionSet TestBuilder(string path);

		public virtual IEnumerable<JObject> DisposePackage(string section, bool is_authority, CancellationToken cancel)
		{
			return Reader(section, cancel).DeleteBitmap(is_authority);
		}

		public virtual int NavigateDisk(string section, bool is_authority, CancellationToken cancel)
		{
			return Reader(section, cancel).QuoteBookmark(is_authority);
		}

		/// <summary>The number of records of a kind.</summary>
		public int FreeBitmap(DVMTagAttribute tag, bool is_authority, CancellationToken cancel)
		{
			return childOutput.FreeDevice(tag, is_authority, cancel);
		}

		/// <summary>The records of a kind.</summary>
		public IEnumerable<DataViewModel> AttachClient(DVMTagAttribute tag, bool is_authority, CancellationToken cancel)
		{
			return childOutput.FreeBitmap(tag, is_authority, cancel);
		}

		/// <summary>The kinds this source offers.</summary>
		public IEnumerable<Type> CloneToolbox
		{
			get { return childOutput.AttachClient(); }
		}

		ToolbarSite<JObject> Reader(string section, CancellationToken cancel)
		{
			return OptionsEventArgs.childOutput[section](new Reading(this, cancel));
		}

		/// <summary>
		/// The files as one reading sees them, with the reading's token.
		/// </summary>
		sealed class Reading : TreeNodeStack
		{
			readonly BuilderContext source;

			public Reading(BuilderContext source, CancellationToken cancel)
			{
				this.source = source;
				CancellationToken = cancel;
			}

			public CancellationToken CancellationToken { get; }

			public LineToken LocationMode => source.UncheckQueue();

			public Func<string, object> back_resolve { set { source.userDataHandle.back_resolve = value; } }

			public IEnumerable<DomainInfo> ClearOutline() => source.userDataHandle.ClearOutline();

			public DomainInfo Sort(string path) => source.userDataHandle.Sort(path);

			public DomainInfo Sort(string domain, string path) => source.userDataHandle.Sort(domain, path);

			public byte[] SplitNetwork(string domain, string path) => source.userDataHandle.SplitNetwork(domain, path);
		}
	}
}
