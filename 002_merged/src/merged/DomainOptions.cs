using System;
using System.IO;
using System.Threading.Tasks;
using CoreGraphics;
using ImageIO;

namespace merged
{
	public static class DomainOptions
	{
		/// <summary>Load native image from a Stream. Optionally scale image to a square bounding box.</summary>
		public static async Task<CGImage> FormatMenuItem(Stream stream, int? maxSize)
		{
			// Only the source is disposed here; the returned image must stay usable after the
			// source goes away.
			using (var buffer = new MemoryStream())
			{
				using (var source = await FormatMenuItem(stream))
				{
					if (source == null)
					{
						return null;
					}

					return (maxSize == null) 
						? source.CreateImage(0, new CGImageOptions())
						: FormatMenuItem(source, maxSize.Value);
				}
			}
		}

		/// <summary>Create a CGImageSource from a stream.</summary>
		public static async Task<CGImageSource> FormatMenuItem(Stream stream)
		{
			// The whole stream is copied into memory first, because the data provider needs one
			// contiguous byte array.
			using (var buffer = new MemoryStream())
			{
				await stream.CopyToAsync(buffer);
				// An empty stream yields null instead of an image source, and callers pass that
				// null on.
				if (buffer.Length == 0)
				{
					return null;
				}

				// GetBuffer may be longer than the data written, so only Length bytes are handed
				// to the provider.
				using (var provider = new CGDataProvider(buffer.GetBuffer(), 0, (int)buffer.Length))
				{
					return CGImageSource.FromDataProvider(provider);
				}
			}
		}
		public static CGImage FormatMenuItem(CGImageSource source, int maxSize)
		{
			var thumbnail = source.CreateThumbnail(0, new CGImageThumbnailOptions
			{
				MaxPixelSize = maxSize,
				CreateThumbnailFromImageAlways = true,
			});
			return (thumbnail);
		}

		/// <summary>Load native image into a Stream. Optionally scale image to a square bounding box.</summary>
		public static async Task<Stream> FormatMenuItem(Task<Stream> streamTask, int? maxSize)
		{
			var stream = await streamTask;
			var image = await FormatMenuItem(stream, maxSize);
			return (new WindowInfo { variableHandle = image });
		}
	}
}
