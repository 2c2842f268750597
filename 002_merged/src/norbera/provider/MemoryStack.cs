/*
 * Represents one download whose destination stream comes from a caller-supplied factory instead of
 * a file path. The factory is called once, on first access to TestBuilder, and the stream is
 * cached after that. Byte counts passed to DisposePackage are raised on userDataLength for
 * subscribers such as a progress aggregator. The timeout scales with the node's size in the same
 * way as the file-backed variant.
 */
using System;
using System.IO;
using System.Threading;
using merged;
using IconService = merged.IconService;

namespace norbera.provider
{
	public sealed class MemoryStack : PaneHelper, ClientContext, TreeNodeContext
	{
		public readonly IconService urlInitialized;

		private readonly Func<System.IO.Stream> userDataHandle;
		private Stream idHandle;
		private WindowType managerAvailable;
		private int outputEnabled;
		private CancellationToken rootAddress;
		private string childOutput;

		public MemoryStack(IconService node, Func<Stream> streamGenerator, CancellationToken cancellationToken, string fileId)
		{
			userDataHandle = streamGenerator;
			urlInitialized = node;

			// At least 180000 ms, or else 1000 ms per 102400 bytes of node size.
			msTimeout = Math.Max(180 * 1000, 1000 * (int)(node.Size / 102400));

			token = cancellationToken;
			FileId = fileId;
		}

		public Stream TestBuilder
		{
			get
			{
				if (idHandle == null)
				{
					// Any later reads return this same cached stream.
					idHandle = userDataHandle();
				}
				return idHandle;
			}
		}

		public void DisposePackage(long bytes)
		{
			// No null check is needed, because the event starts with an empty delegate.
			userDataLength(bytes);
		}
		public WindowType UpdateMethod
		{
			set { asapiTrickler = value; }
		}

		public WindowType asapiTrickler
		{
			get { return managerAvailable; }
			private set { managerAvailable = value; }
		}

		public int msTimeout
		{
			get { return outputEnabled; }
			private set { outputEnabled = value; }
		}


		public CancellationToken token
		{
			get { return rootAddress; }
			private set { rootAddress = value; }
		}

		public event Action<long> userDataLength = delegate { };
		public ulong UncheckQueue
		{
			get { return urlInitialized.Size; }
		}
		public string FileId {
			get {
				return childOutput;
			}
			set {
				childOutput = value;
			}
		}
	}
}
