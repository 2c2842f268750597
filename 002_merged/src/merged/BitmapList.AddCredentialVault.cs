/*
 * Decodes image data from a stream into a CGImage, either at full size or as a thumbnail bounded
 * by a maximum pixel size. LoadImageAsync reads the whole stream into memory through
 * LoadImageSourceAsync, then takes either the first image or a thumbnail. LoadImageStreamAsync
 * wraps the decoded result in a PartitionAttribute stream, so callers can pass an already decoded
 * image around as a stream.
 */
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using System.IO;
using ImageIO;

namespace merged
{
    public static class BitmapList
    {
        public static async Task<CGImage> LoadImageAsync(Stream stream, int? maxPixelSize)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                using (CGImageSource source = await LoadImageSourceAsync(stream))
                {
                    if (maxPixelSize == null)
                    {
                        return source.CreateImage(0, new CGImageOptions());
                    }

                    return CreateThumbnail(source, maxPixelSize.Value);
                }
            }
        }

        public static async Task<CGImageSource> LoadImageSourceAsync(Stream stream)
        {
            CGImageSource source = null;
            using (MemoryStream buffer = new MemoryStream())
            {
                await stream.CopyToAsync(buffer);

                // An empty stream yields null rather than an image source.
                if (buffer.Length == 0) return null;

                // GetBuffer can return an array longer than the written data, so only the first
                // Length bytes go to the data provider.
                using (CGDataProvider provider = new CGDataProvider(buffer.GetBuffer(), 0, (int)buffer.Length))
                {
                    source = CGImageSource.FromDataProvider(provider);
                }

                return source;
            }
        }

        public static CGImage CreateThumbnail(CGImageSource source, int maxPixelSize)
        {
            // CreateThumbnailFromImageAlways renders the thumbnail from the full image rather than
            // from any thumbnail embedded in the file.
            var thumbnail = source.CreateThumbnail(0, new CGImageThumbnailOptions
            {
                MaxPixelSize = maxPixelSize,
                CreateThumbnailFromImageAlways = true,
            });

            return thumbnail;
        }

        public static async Task<Stream> LoadImageStreamAsync(Task<Stream> streamTask, int? maxPixelSize)
        {
            return new PartitionAttribute { urlInitialized = await LoadImageAsync(await streamTask, maxPixelSize) };
        }
    }
}
