/*
 * Describes one image entry for display and loads its picture asynchronously. The constructor
 * stores the view model and the preset images. LoadImage queues work that picks a preset, fetches
 * a native or thumbnail stream, and decodes it through BitmapList. It then hands the result, or a
 * placeholder, to the callback. Between steps it checks the ToggleRegistry flag of the returned
 * handle, and makes no callback once that flag is set.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Text;
using CoreGraphics;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class ControlEventArgs : NSObject
	{
        public readonly System.DateTime date;

		public readonly string label;
		public readonly CGImage placeholderImage;
        public readonly CGImage iconImage;
        public readonly CGImage fakeImage;

		public readonly ImageVM image;

		public readonly string extension;
		public readonly int index;

		/// <summary>
		/// Allows at most three loads of this instance to run at once; every path through the
		/// queued work releases it in the finally block.
		/// </summary>
		private SemaphoreSlim loadThrottle = new SemaphoreSlim(3, 3);

        public ControlEventArgs(ImageVM image, CGImage placeholderImage, CGImage fakeImage, CGImage iconImage, int index, string label, System.DateTime date)
        {
            this.index = index;
            this.placeholderImage = placeholderImage;
            this.fakeImage = fakeImage;
            this.iconImage = iconImage;
            this.image = image;
            // The extension is stored upper-cased, and UsesIcon passes it on in that form.
            extension = ReferenceScope.ToggleRegistry(image.native).ToUpper();
        }

		private static readonly ImageEditor imageEditor = new ImageEditor(3);

		public string Description
        {
			get {
				var builder = new StringBuilder();
				builder.AppendLine(PartitionFactory.ToggleRegistry(150631) + image.name);
				builder.AppendLine(PartitionFactory.ToggleRegistry(150644) + image.fileTime.ToShortDateString());
				builder.AppendLine(PartitionFactory.ToggleRegistry(150657) + ResourceDictionary.fgj(image.fileSize));
				// TrimEnd drops the newline left by the last AppendLine.
				return builder.ToString().TrimEnd();
			}
		}

		public System.DateTime Date {
			get {
				// DateTime.MinValue, the field's default, counts as no date supplied, so the file
				// time is used instead.
				if (date != DateTime.MinValue) return date;
				return image.fileTime;
			}
		}

        public bool UsesIcon() {
            return
                (!DeviceToken.aku.platform.BatchBuildPackage) &&
                (ResourceDictionary.UpdateToolbar(extension));
        }

		public DirectoryDictionary LoadImage(Action<CGImage> callback, int? maxPixelSize, nfloat scale) {
            var handle = new DirectoryDictionary(() => { });

            var work = (DeviceToken.aku.threadHandler as ProcessSet).RemoveOptions(async () =>
			{
				await loadThrottle.WaitAsync();
				try {
					CGImage preset = null;
					if (image.fake) {
						preset = fakeImage;
					}
					// Checked after the fake case, so the icon wins when both apply.
					if (UsesIcon ()) {
						preset = iconImage;
					}
					if (preset != null) {
						if (!handle.ToggleRegistry) callback(preset);
						return;
					}

					Stream stream = null;
					// Any failure while fetching the stream is swallowed and leaves it null, which
					// leads to the placeholder below.
					try {
						if (handle.ToggleRegistry) {
							return;
						}

						if (!maxPixelSize.HasValue || image.thumbnail == null) {
							stream = await image.native.InsertProject(CancellationToken.None).ConfigureAwait(false);
						} else {
							// The requested thumbnail size is scaled: maxPixelSize 100 at scale 2
							// asks for 200 pixels, while a later decode through BitmapList uses
							// the unscaled 100.
							stream = await image.thumbnail((int)(maxPixelSize.Value * scale)).InsertProject(CancellationToken.None).ConfigureAwait(false);
						}
					} catch {
					}

					if (stream == null) {
						if (handle.ToggleRegistry) {
							return;
						}

						callback(placeholderImage);
						return;
					}

					try {
						if (handle.ToggleRegistry) {
							return;
						}

						CGImage loaded;

						// A PartitionAttribute already carries a decoded image, so it is used
						// without decoding again.
						if (stream is PartitionAttribute deployment) {
							loaded = deployment.urlInitialized;
						} else {
							loaded = await BitmapList.LoadImageAsync(stream, maxPixelSize).ConfigureAwait(false);
						}

						// A missing or empty image is turned into an exception so that the catch
						// below delivers the placeholder.
						if (loaded == null || loaded.Handle == IntPtr.Zero) {
							throw new NullReferenceException();
						}

						if (handle.ToggleRegistry) {
							return;
						}

						callback(loaded);

					} catch {
						if (handle.ToggleRegistry) {
							return;
						}

						callback(placeholderImage);
					}
				} finally {
					loadThrottle.Release();
				}
            }, default(CancellationToken));

			return handle;
		}
    }
}
