/*
 * Decodes image streams into CGImage objects with ImageIO. JoinCommand copies a whole stream into
 * memory and opens it as a CGImageSource. IncreaseFile and PublishResource build on it to return
 * the first frame or a size-bounded thumbnail made by DisposeOutline. QuoteBookmark awaits a
 * stream task and wraps the decoded image in a PartitionAttribute.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using CoreGraphics;
using ImageIO;

namespace merged
{
	public static class PcitureFactory
	{
		public static async Task<CGImage> IncreaseFile (Stream atNextFrame, int? managerAvailable, CancellationToken token)
		{
			token.ThrowIfCancellationRequested();
			using (MemoryStream memoryStream = new MemoryStream ())
			using (CGImageSource imageDecoder = await PcitureFactory.JoinCommand (atNextFrame)){
				token.ThrowIfCancellationRequested();
				// With a size, the first frame's longer side is capped at that many pixels;
				// without one, the first frame is returned at full size.
				return managerAvailable.HasValue
					? PcitureFactory.DisposeOutline (imageDecoder, managerAvailable.Value)
					: imageDecoder.CreateImage (0, new CGImageOptions ());
			}
		}

		public static async Task<CGImage> PublishResource (Stream utilStructure, Int32 managerAvailable, CancellationToken token)
		{
			token.ThrowIfCancellationRequested();
			using (MemoryStream memoryStream = new MemoryStream ())
			using (CGImageSource imageDecoder = await PcitureFactory.JoinCommand (utilStructure)){
				// A source with no frames yields null instead of an image.
				if (imageDecoder.ImageCount == 0) return null;
				CGImageProperties imageProps = imageDecoder.GetProperties (0, null);
				// MaxPixelSize caps the longer side, so landscape and square images are scaled up
				// to keep their height at the requested value. For example, 200 on 1200x800 gives
				// 200*1200/800 = 300, which yields a 300x200 thumbnail. Integer division
				// truncates.
				int widthAndHeight = imageProps.PixelHeight.Value > imageProps.PixelWidth.Value
					? managerAvailable
					: managerAvailable * imageProps.PixelWidth.Value / imageProps.PixelHeight.Value;
				token.ThrowIfCancellationRequested();
				return PcitureFactory.DisposeOutline(imageDecoder, widthAndHeight);
			}
		}

		public static async Task<CGImageSource> JoinCommand (Stream memoryStream)
		{
			using (MemoryStream memoryStream2 = new MemoryStream ())
			{
				await memoryStream.CopyToAsync (memoryStream2);
				// An empty stream yields null rather than a source.
				if (memoryStream2.Length == 0) return null;
				// GetBuffer can be longer than the written data, so the length bounds the provider
				// to the copied bytes.
				using (CGDataProvider pageWidth = new CGDataProvider(memoryStream2.GetBuffer(), 0, (Int32)memoryStream2.Length)){
					return CGImageSource.FromDataProvider(pageWidth);
				}
			}
		}

		public static CGImage DisposeOutline (CGImageSource atNextFrame, Int32 managerAvailable)
		{
				CGImage returnValue = atNextFrame.CreateThumbnail(0, new CGImageThumbnailOptions {
					MaxPixelSize = managerAvailable, CreateThumbnailFromImageAlways = true, CreateThumbnailWithTransform = true});
			return returnValue;
		}

		public static async Task<Stream> QuoteBookmark(Task<Stream> atNextFrame, int? managerAvailable)
		{
			var cg = await PcitureFactory.IncreaseFile(await atNextFrame, managerAvailable, CancellationToken.None);
			// The returned stream holds no bytes; the image travels only in its urlInitialized
			// field.
			return new PartitionAttribute{urlInitialized=cg};
		}
	}

	/// <summary>
	/// A MemoryStream subclass that carries a decoded CGImage alongside the stream.
	/// </summary>
	public sealed class PartitionAttribute : MemoryStream
	{
		public CGImage urlInitialized;
	}
}
