/*
 * Loads one image item's picture in the background, falling back to one of three stored images.
 * FreeDevice returns a MemoryDictionary handle at once and queues an async action on the shared
 * thread handler. That action takes a semaphore slot, picks a fallback or opens and decodes a
 * stream, and passes the result to the callback unless the handle's QuoteBookmark flag is set by
 * then.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using CoreGraphics;

using norbera.presenter.DataViewModels;
using AssemblyConverter = norbera.presenter.AssemblyConverter;
using ClientStream = iBrowser.Mac.ClientStream;

namespace merged
{
	public sealed class ConnectionLoader : NSObject
	{
		static readonly ClientStream mOrientation = new ClientStream(3);

		/// <summary>
		/// Starts with three free slots out of three, so at most three load actions of this
		/// instance run their body at once; the others wait in WaitAsync.
		/// </summary>
		readonly SemaphoreSlim mDispatchQueue = new SemaphoreSlim(0x3, 0x3);

		public readonly CGImage idHandle;

		public readonly CGImage managerAvailable;

		public readonly CGImage outputEnabled;

		public readonly DateTime userDataHandle;

		public readonly ImageVM rootAddress;

		public readonly string userDataLength;

		public readonly string childOutput;

		public readonly int parentReason;

		public ConnectionLoader (ImageVM insight, CGImage defaultImage, CGImage defaultIcon2, CGImage defaultIcon3, int mscCount, string token, DateTime updateDate)
		{
			parentReason = mscCount;
			idHandle = defaultImage;
			outputEnabled = defaultIcon2;
			managerAvailable = defaultIcon3;
			rootAddress = insight;
			// NavigateDisk passes this upper-cased value to LoadComponent.
			userDataLength = ConnectionManager.IncreaseFile (insight.native).ToUpper ();
		}

		public string TestBuilder {
			get {
				var stringBuilder = new StringBuilder ();
				stringBuilder = stringBuilder.AppendLine (MemoryDesigner.PublishResource (142593) + rootAddress.name);
				stringBuilder = stringBuilder.AppendLine (MemoryDesigner.PublishResource (142606) + rootAddress.fileTime.ToShortDateString ());
				stringBuilder = stringBuilder.AppendLine (MemoryDesigner.PublishResource (142619) + AssemblyConverter.DisableCondition (rootAddress.fileSize));

				// TrimEnd drops the line break that the last AppendLine adds.
				return stringBuilder.ToString ().TrimEnd ();
			}
		}

		public DateTime DisposePackage {
			get {
				// DateTime.MinValue counts as no date, so the item's file time is returned
				// instead.
				if (userDataHandle != DateTime.MinValue) {
					return userDataHandle;
				}

				return rootAddress.fileTime;
			}
		}

		public bool NavigateDisk ()
		{
			// Gives false whenever the platform's SelectFile is true, without calling
			// LoadComponent.
			return !DeviceToken.aku.platform.SelectFile ? AssemblyConverter.LoadComponent (userDataLength) : false;
		}

		public MemoryDictionary FreeDevice (Action<CGImage> errorHandler = null, int? thumbnailSize = null, nfloat mipmapFactor = default (nfloat))
		{
			var respData = new MemoryDictionary (() => { });
			ContextEventArgs action = async () => {

				await mDispatchQueue.WaitAsync ();

				try {
					CGImage image = default (CGImage);
					if (rootAddress.fake) {
						image = outputEnabled;
					}

					// Checked after the fake test, so managerAvailable wins when both apply.
					if (NavigateDisk ()) {
						image = managerAvailable;
					}

					if (image != null) {
						if (!respData.QuoteBookmark) {
							errorHandler (image);
						}

						return;
					}

					Stream stream = null;

					try {						
						if (respData.QuoteBookmark) {
							return;
						}

						// The thumbnail is opened only when a size is given and a thumbnail source
						// exists; the size is scaled, so 64 with factor 2 asks for 128.
						if (!thumbnailSize.HasValue || rootAddress.thumbnail == null) {
							stream = await rootAddress.native.OpenServer (CancellationToken.None).ConfigureAwait (false);

						} else {
							stream = await rootAddress.thumbnail (
								(int)((nfloat)thumbnailSize.Value * mipmapFactor)
							).OpenServer (CancellationToken.None).ConfigureAwait (false);
						}

					} catch {

					}

					// A failure while opening is swallowed above and ends here with idHandle.
					if (stream == null) {
						if (respData.QuoteBookmark) {
							return;
						}

						errorHandler (idHandle);
						return;
					}


					try {

						if (respData.QuoteBookmark) {
							return;
						}

						// This stream type already holds an image, so decoding is skipped.
						if (stream is PartitionAttribute) {
							image = (stream as PartitionAttribute).urlInitialized;
						} else {
							image = await PcitureFactory.IncreaseFile (
								stream, thumbnailSize, CancellationToken.None
							).ConfigureAwait (false);
						}

						// A missing or empty image is thrown into the catch below, which delivers
						// idHandle.
						if (image == null || image.Handle == IntPtr.Zero)
							throw new NullReferenceException ();
						
						if (respData.QuoteBookmark) {
							return;
						}


						errorHandler (image);

					} catch {

						if (respData.QuoteBookmark) {
							return;
						}

						errorHandler (idHandle);
					}



					return;

				} finally {
					// Released in finally, so every return and exception frees the slot.
					var x = mDispatchQueue.Release ();
				}
			};

			(DeviceToken.aku.threadHandler as StubManager).LoadActivity (action, CancellationToken.None);
			// Returned before loading finishes; the image arrives later through the callback.
			return respData;
		}

	}
}
