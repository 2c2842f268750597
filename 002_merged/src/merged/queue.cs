using Newtonsoft.Json;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System;
using System.Linq;
using norbera.presenter;

namespace merged
{
	internal sealed partial class QueueTable : XmlFileLayout
	{
		public sealed class DeploymentFactory
		{
			public DeploymentFactory(string text, bool useHttpProxy) : base()
			{
				// The request is built from a ConfigSite.AssemblyLayout that is cast to Uri and
				// carries the shared hash predicate, so every request built here checks hashes
				// against the same fixed list; useHttpProxy is not read here.
				Request = (HttpWebRequest)WebRequest.Create((Uri)new ConfigSite.AssemblyLayout(text, GetHashPredicate()));
			}

			[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
			private HttpWebRequest utility;

			/// <summary>
			/// Created lazily by GetHashPredicate and then reused for every instance; there is no
			/// locking, so two threads racing on first use may each build one, which is harmless
			/// because both wrap the same static method.
			/// </summary>
			private static Predicate<byte[]> hashPredicate;

			/// <summary>
			/// Each entry is a 20-byte value compared whole against the candidate; a candidate of
			/// any other length never matches.
			/// </summary>
			private static List<byte[]> acceptedHashes = new List<byte[]>
			{
				new byte[] { 196, 37, 73, 29, 26, 141, 86, 254, 192, 5, 153, 17, 35, 5, 5, 177, 154, 154, 8, 53 },
				new byte[] { 147, 102, 66, 60, 242, 192, 213, 130, 142, 151, 147, 216, 118, 34, 37, 157, 71, 37, 24, 216 },
				new byte[] { 75, 216, 74, 233, 202, 164, 28, 204, 64, 174, 69, 50, 115, 40, 93, 1, 34, 206, 48, 59 }
			};

			public HttpWebRequest Request
			{
				get
				{
					return utility;
				}

				private set
				{
					utility = value;
				}
			}

			/// <summary>
			/// Returns one shared delegate so that every DeploymentFactory hands out the same
			/// predicate object.
			/// </summary>
			private Predicate<byte[]> GetHashPredicate()
			{
				if (hashPredicate == null)
				{
					hashPredicate = new Predicate<byte[]>(IsAcceptedHash);
				}

				return hashPredicate;
			}

			/// <summary>
			/// True only when the candidate equals one of the accepted hashes byte for byte; order
			/// matters, so a reversed array fails.
			/// </summary>
			private static bool IsAcceptedHash(byte[] a)
			{
				return DeploymentFactory.acceptedHashes.Any(new HashComparer { expected = a }.Matches);
			}

			private sealed class HashComparer
			{
				internal byte[] expected;

				public HashComparer()
				{
				}

				internal bool Matches(byte[] a)
				{
					// SequenceEqual throws if either array is null, so a null candidate surfaces
					// as an exception rather than as false.
					return Enumerable.SequenceEqual(a, expected);
				}
			}
		}

		private sealed class Assistant
		{
			internal Dictionary<string, string> headers;

			internal int timeout;

			internal QueueTable owner;

			public Assistant()
			{
			}

			/// <summary>
			/// Order matters: Method, ContentType, ContentLength and Timeout must all be set before
			/// GetRequestStream, because HttpWebRequest rejects header changes once the body stream
			/// is open.
			/// </summary>
			internal void Configure(DeploymentFactory request)
			{
				((WebRequest)request.Request).Method = SelectionScope.CopyAddin(32383);
				// Copies the caller's headers before adding the identity entry, so the caller's
				// dictionary is never modified; an existing key with the same name is overwritten,
				// not duplicated.
				string text = VectorTree.CopyAddin(new Dictionary<string, string>(headers)
				{
					[SelectionScope.CopyAddin(32392)] = string.Join(SelectionScope.CopyAddin(20380), owner.lineAvailable, owner.lockList, owner.optionsID)
				});
				string s = text;
				// ContentLength is the UTF-8 byte count, not the character count; for "é" that is
				// 2 bytes against 1 char, so using string length would cut the body short.
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
				((WebRequest)request.Request).ContentType = SelectionScope.CopyAddin(32419);
				((WebRequest)request.Request).ContentLength = (long)bytes.Length;
				((WebRequest)request.Request).Timeout = timeout;
				// The stream is closed right after writing and is not disposed in a finally block,
				// so a failed Write leaves it open.
				System.IO.Stream requestStream = ((WebRequest)request.Request).GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();
			}
		}

		private sealed class PartitionTree
		{
			internal int timeout;

			public PartitionTree()
			{
			}

			/// <summary>
			/// Sets only the method and timeout and writes no body, so no ContentLength is set.
			/// </summary>
			internal void Configure(DeploymentFactory request)
			{
				((WebRequest)request.Request).Method = SelectionScope.CopyAddin(32486);
				((WebRequest)request.Request).Timeout = timeout;
			}
		}

		private sealed partial class FunctionSet
		{
			internal string activeQuery;

			internal Action<DeploymentFactory> aio;

			internal QueueTable aip;

			public FunctionSet()
			{
			}
		}

		private readonly string activeQuery;

		private readonly string lineAvailable;

		private readonly string lockList;

		private readonly string optionsID;

		private readonly bool aij;

		public delegate DeploymentFactory AddinTable(CancellationToken token);

		/// <summary>
		/// Stores only the identity and settings; no network work happens until a returned
		/// AddinTable is invoked.
		/// </summary>
		public QueueTable(string userId, string deviceId, string hostAddress, string fileName, bool useHttpProxy) : base()
		{
			this.aij = useHttpProxy;
			this.lineAvailable = userId;
			this.lockList = deviceId;
			this.activeQuery = fileName;
			this.optionsID = hostAddress;
		}
		/// <summary>
		/// Captures additionalHeaders by reference, so later changes to that dictionary before the
		/// request runs are still picked up, since the copy is made in Configure.
		/// </summary>
		public AddinTable CopyAddin(string address, Dictionary<string, string> additionalHeaders, int timeoutInSecond)
		{
			QueueTable.Assistant state = new Assistant();
			state.headers = additionalHeaders;
			state.timeout = timeoutInSecond;
			state.owner = this;
			// Defers all work: nothing is sent until the returned delegate is called with a
			// cancellation token.
			return DisconnectComponent(address, state.Configure);
		}
		public AddinTable GenerateTemplate(string address, int timeoutInSecond)
		{
			PartitionTree state = new PartitionTree();
			state.timeout = timeoutInSecond;
			return DisconnectComponent(address, state.Configure);
		}
		/// <summary>
		/// Binds the address, the configure step and this instance into a FunctionSet whose
		/// CopyAddin becomes the AddinTable delegate.
		/// </summary>
		private AddinTable DisconnectComponent(string address, Action<DeploymentFactory> configure)
		{
			FunctionSet state = new FunctionSet();
			state.activeQuery = address;
			state.aio = configure;
			state.aip = this;
			return new AddinTable(state.CopyAddin);
		}
	}

	[ComponentStream(1, false, false, 2)]
	internal sealed class AssistantConverter<A> : DialogSettings
	where A : global::norbera.presenter.DataViewModel, merged.PackageStack
	{
		public AssistantConverter() : base()
		{
			global::norbera.presenter.DVMTagAttribute tag = VectorTree.CopyAddin(typeof(A));
			// SMS is matched against the other tags by the reference returned from
			// VectorTree.CopyAddin; it gets an empty base name and its own display text, and every
			// other type uses its tag name plus a suffix.
			string baseName = ((tag != VectorTree.CopyAddin(typeof(global::norbera.presenter.DataViewModels.Sms))) ? tag.Named : string.Empty);
			string displayName = ((tag != VectorTree.CopyAddin(typeof(global::norbera.presenter.DataViewModels.Sms))) ? (baseName + SelectionScope.CopyAddin(35106)) : SelectionScope.CopyAddin(8818));
			this.lineAvailable = displayName;
			// For SMS the file name is only the suffix, because baseName is empty.
			this.activeQuery = baseName + SelectionScope.CopyAddin(35125);
		}

		public override string PrintWindow
		{
			get
			{
				return lineAvailable;
			}
		}

		public override string UnregisterComponent
		{
			get
			{
				return CopyAddin;
			}
		}

		public override string CopyAddin
		{
			get
			{
				return SelectionScope.CopyAddin(34748);
			}
		}

		protected override global::norbera.presenter.DVMTagAttribute[] SortReference
		{
			get
			{
				return new global::norbera.presenter.DVMTagAttribute[]
				{
					VectorTree.CopyAddin(typeof(A))
				};
			}
		}

		public override void GenerateDialog(global::norbera.presenter.DataViewModel[] inputDVMs)
		{
			// The converter is cached per closed generic type, since each A has its own static
			// field; a race on first use only builds a duplicate, stateless delegate.
			if ((AssistantConverter<A>.packageStackConverter == null))
			{
				AssistantConverter<A>.packageStackConverter = new VectorTree.DockingPaneInfo<global::merged.PackageStack, global::norbera.presenter.DataViewModel>(DisposeStream);
			}

			// The conversion uses an "as" cast, so models that are not PackageStack become null
			// entries rather than throwing.
			global::merged.PackageStack[] items = VectorTree.CopyAddin(inputDVMs, AssistantConverter<A>.packageStackConverter);
			// Creates the output folder on first export; CreateDirectory also builds any missing
			// parent folders.
			if (global::System.IO.Directory.Exists(get_DetachForm()) == false)
			{
				global::System.IO.Directory.CreateDirectory(get_DetachForm());
			}

			string path = System.IO.Path.Combine(get_DetachForm(), activeQuery);
			// Overwrites or creates a single file named from the tag, written as UTF-8.
			ConnectionProvider.CopyAddin(path, MemoryService.CopyAddin(items), System.Text.Encoding.UTF8);
		}
		private static merged.PackageStack DisposeStream(global::norbera.presenter.DataViewModel model)
		{
			return (model as merged.PackageStack);
		}

		private readonly string activeQuery;

		private readonly string lineAvailable;

		private static VectorTree.DockingPaneInfo<merged.PackageStack, global::norbera.presenter.DataViewModel> packageStackConverter;
	}

	[ComponentStream(1, false, false, 0)]
	internal sealed class AssemblyResolver<A> : DialogSettings
	where A : global::norbera.presenter.DataViewModel, merged.PackageStack
	{
		public AssemblyResolver() : base()
		{
			global::norbera.presenter.DVMTagAttribute tag = VectorTree.CopyAddin(typeof(A));
			// The condition is inverted compared with AssistantConverter: SMS keeps its bare tag
			// name here, and the other types get the suffix.
			this.activeQuery = ((tag == VectorTree.CopyAddin(typeof(global::norbera.presenter.DataViewModels.Sms))) ? tag.Named : (tag.Named + SelectionScope.CopyAddin(35106)));
		}

		public override string PrintWindow
		{
			get
			{
				return activeQuery;
			}
		}

		public override string UnregisterComponent
		{
			get
			{
				return CopyAddin;
			}
		}

		public override string CopyAddin
		{
			get
			{
				return SelectionScope.CopyAddin(34851);
			}
		}

		protected override global::norbera.presenter.DVMTagAttribute[] SortReference
		{
			get
			{
				return new global::norbera.presenter.DVMTagAttribute[]
				{
					VectorTree.CopyAddin(typeof(A))
				};
			}
		}

		public override void GenerateDialog(global::norbera.presenter.DataViewModel[] inputDVMs)
		{
			if ((AssemblyResolver<A>.packageStackConverter == null))
			{
				AssemblyResolver<A>.packageStackConverter = new VectorTree.DockingPaneInfo<global::merged.PackageStack, global::norbera.presenter.DataViewModel>(DisposeStream);
			}

			global::merged.PackageStack[] items = VectorTree.CopyAddin(inputDVMs, AssemblyResolver<A>.packageStackConverter);
			if (global::System.IO.Directory.Exists(get_DetachForm()) == false)
			{
				global::System.IO.Directory.CreateDirectory(get_DetachForm());
			}

			// The target is the output folder itself, not a file inside it; unlike
			// AssistantConverter, no file name is combined in.
			ConnectionProvider.CopyAddin(get_DetachForm(), MemoryService.diw(items), System.Text.Encoding.UTF8);
		}
		private static merged.PackageStack DisposeStream(global::norbera.presenter.DataViewModel model)
		{
			return (model as merged.PackageStack);
		}

		private readonly string activeQuery;

		private static VectorTree.DockingPaneInfo<merged.PackageStack, global::norbera.presenter.DataViewModel> packageStackConverter;
	}

	[ComponentStream(1, false, false, 1)]
	internal sealed class FunctionService<A> : DialogSettings
	where A : global::norbera.presenter.DataViewModel, merged.PackageStack
	{
		public FunctionService() : base()
		{
			global::norbera.presenter.DVMTagAttribute tag = VectorTree.CopyAddin(typeof(A));
			this.activeQuery = ((tag == VectorTree.CopyAddin(typeof(global::norbera.presenter.DataViewModels.Sms))) ? tag.Named : (tag.Named + SelectionScope.CopyAddin(35106)));
		}

		public override string PrintWindow
		{
			get
			{
				return activeQuery;
			}
		}

		public override string UnregisterComponent
		{
			get
			{
				return CopyAddin;
			}
		}

		public override string CopyAddin
		{
			get
			{
				return SelectionScope.CopyAddin(35150);
			}
		}

		protected override global::norbera.presenter.DVMTagAttribute[] SortReference
		{
			get
			{
				return new global::norbera.presenter.DVMTagAttribute[]
				{
					VectorTree.CopyAddin(typeof(A))
				};
			}
		}

		public override void GenerateDialog(global::norbera.presenter.DataViewModel[] inputDVMs)
		{
			if ((FunctionService<A>.packageStackConverter == null))
			{
				FunctionService<A>.packageStackConverter = new VectorTree.DockingPaneInfo<global::merged.PackageStack, global::norbera.presenter.DataViewModel>(DisposeStream);
			}

			global::merged.PackageStack[] items = VectorTree.CopyAddin(inputDVMs, FunctionService<A>.packageStackConverter);
			if (global::System.IO.Directory.Exists(get_DetachForm()) == false)
			{
				global::System.IO.Directory.CreateDirectory(get_DetachForm());
			}

			// The OutlineHelper is rebuilt on each call from the current resource values, so
			// changes to them take effect on the next export.
			OutlineHelper helper = new OutlineHelper(EditorConverter.get_CopyAddin().get_resources().get_ReduceToolbar(), EditorConverter.get_CopyAddin().get_resources().get_CheckPlugin());
			helper.CopyAddin(items, get_DetachForm());
		}
		private static merged.PackageStack DisposeStream(global::norbera.presenter.DataViewModel model)
		{
			return (model as merged.PackageStack);
		}

		private readonly string activeQuery;

		private static VectorTree.DockingPaneInfo<merged.PackageStack, global::norbera.presenter.DataViewModel> packageStackConverter;
	}
}
