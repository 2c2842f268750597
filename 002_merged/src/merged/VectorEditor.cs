/*
 * Supplies a file's content as a stream and writes it to disk, alongside metadata about the file.
 * VectorEditor asks its EditorLoader for the stream. SelectionSerializer is an EditorLoader that
 * gets its stream from an IconService built by a factory delegate, so the two types can be
 * chained.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged {
	internal sealed class VectorEditor : IconService, ConditionSet {
		public readonly EditorLoader previousWindow;
		public string ManifestHash { get; set;
		}
		public ulong Size { get; set
		;
		}
		public int Mode { get; set; }
		public DateTime lastModified { get; set; }
		public string name { get; set; }
		public string itemPath { get; set; }
		public string domain { get; set; }
		public string PathOnDisk { get; set; }
		public VectorEditor(EditorLoader source, DirectoryFactory attributes) {
			previousWindow = source;
			Attributes = attributes;
		}
		public DirectoryFactory Attributes {
			get; set;
		}
		public async Task<Stream> OpenServer(CancellationToken cancellationToken) {
			// The stream comes straight from the loader passed to the constructor.
			Stream stream = await previousWindow.FormatMenuItem(cancellationToken).ConfigureAwait(false);
			return stream;
		}
		public async Task RegisterDisk(string path, CancellationToken cancellationToken) {
			var content = await OpenServer(cancellationToken).ConfigureAwait(false);
			// FileMode.Create replaces an existing file at the path or creates a new one.
			using (var file = File.Open(path, FileMode.Create)) {
				// If the copy is cancelled partway, the file keeps whatever bytes were already
				// written.
				await content.CopyToAsync(file, 81920, cancellationToken).ConfigureAwait(false);
			}
		}
	}
	internal sealed class SelectionSerializer : EditorLoader {
		public readonly Func<IconService> urlInitialized;
		public async Task<Stream> FormatMenuItem(CancellationToken cancellationToken) {
			// The factory runs on every call.
			Stream stream = await urlInitialized().OpenServer(cancellationToken).ConfigureAwait(false);
			return stream;
		}
		ulong? domainId;
		public SelectionSerializer(Func<IconService> provider) {
			urlInitialized = provider;
		}
		/// <summary>
		/// Until this is called, domainId stays null.
		/// </summary>
		public void ConnectLine(ulong id)
		{
			domainId = id;
		}
	}
}
