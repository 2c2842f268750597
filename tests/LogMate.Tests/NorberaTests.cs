using System;
using System.IO;
using System.Text;
using merged;
using norbera.presenter.DataViewModels;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 002_merged's norbera classes (the data models), as the program uses them.
	/// </summary>
	public class NorberaTests
	{
		// A JPEG holding only an Exif segment: camera model "TestCam", 640 x 480 pixels.
		static byte [] Photo ()
		{
			var tiff = new MemoryStream ();
			var w = new BinaryWriter (tiff);
			w.Write (Encoding.ASCII.GetBytes ("II")); w.Write ((ushort) 42); w.Write (8u);
			w.Write ((ushort) 2);
			w.Write ((ushort) 0x0110); w.Write ((ushort) 2); w.Write (8u); w.Write (68u);
			w.Write ((ushort) 0x8769); w.Write ((ushort) 4); w.Write (1u); w.Write (38u);
			w.Write (0u);
			w.Write ((ushort) 2);
			w.Write ((ushort) 0xA002); w.Write ((ushort) 4); w.Write (1u); w.Write (640u);
			w.Write ((ushort) 0xA003); w.Write ((ushort) 4); w.Write (1u); w.Write (480u);
			w.Write (0u);
			w.Write (Encoding.ASCII.GetBytes ("TestCam\0"));
			var segment = tiff.ToArray ();
			var jpeg = new MemoryStream ();
			jpeg.Write (new byte [] { 0xFF, 0xD8, 0xFF, 0xE1, (byte) ((segment.Length + 8) >> 8), (byte) (segment.Length + 8) });
			jpeg.Write (Encoding.ASCII.GetBytes ("Exif\0\0"));
			jpeg.Write (segment);
			jpeg.Write (new byte [] { 0xFF, 0xD9 });
			return jpeg.ToArray ();
		}

		// A backup folder holding one stored file (its row in a Manifest.db the test makes); gives the file's record.
		static ClientOptions BackupFile (string domain, string path, byte [] content)
		{
			var folder = Path.Combine (Path.GetTempPath (), "backup-" + Guid.NewGuid ());
			Directory.CreateDirectory (folder);
			File.WriteAllText (Path.Combine (folder, "Info.plist"), "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>Unique Identifier</key><string>0001</string><key>Product Version</key><string>16.1</string></dict></plist>");
			File.WriteAllText (Path.Combine (folder, "Manifest.plist"), "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>IsEncrypted</key><false/></dict></plist>");
			var fileID = Convert.ToHexString (System.Security.Cryptography.SHA1.HashData (Encoding.UTF8.GetBytes (domain + "-" + path))).ToLowerInvariant ();
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + Path.Combine (folder, "Manifest.db") + ";Pooling=False")) {
				connection.Open ();
				var command = connection.CreateCommand ();
				command.CommandText = "CREATE TABLE Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB);" +
					"INSERT INTO Files VALUES ($id, $domain, $path, 1, NULL);";
				command.Parameters.AddWithValue ("$id", fileID);
				command.Parameters.AddWithValue ("$domain", domain);
				command.Parameters.AddWithValue ("$path", path);
				command.ExecuteNonQuery ();
			}
			Directory.CreateDirectory (Path.Combine (folder, fileID.Substring (0, 2)));
			File.WriteAllBytes (Path.Combine (folder, fileID.Substring (0, 2), fileID), content);
			return (ClientOptions) new TextFileTree (folder, null).userDataID [TextFileTree.JoinCommand (domain, path, null)];
		}

		/// <summary>
		/// A photo of a backup becomes the program's photo model, which reads its size and its Exif
		/// details from the stored file.
		/// </summary>
		[Fact]
		public void APhotoOfABackupShowsItsExifDetails ()
		{
			var record = BackupFile ("CameraRollDomain", "Media/DCIM/100APPLE/IMG_0001.JPG", Photo ());
			var photo = new ImageVM (new ServerLoader (record, default (DirectoryFactory)));
			Assert.Equal ((ulong) Photo ().Length, photo.fileSize);
			Assert.Equal (640u, photo.ImageWidth);
			Assert.Equal (480u, photo.ImageHeight);
			Assert.Equal ("TestCam", photo.CameraModel);
			Assert.Equal (string.Empty, photo.LensModel);
		}

		/// <summary>
		/// A file downloaded into a folder, as the backup download runs it: the bytes land in the
		/// target and the progress counts no more than the file's size however much the transfer
		/// reports; a download that fails leaves no file.
		/// </summary>
		[Fact]
		public void ADownloadFillsItsTargetAndAFailedOneLeavesNothing ()
		{
			var node = new ServerLoader (BackupFile ("HomeDomain", "Library/Notes/notes.txt", Encoding.UTF8.GetBytes ("a note")), default (DirectoryFactory));
			var layout = new norbera.provider.DiskLayout ();
			ulong transferred = 0;
			layout.userDataLength += (done, bytes, total, text) => transferred = bytes;
			var targets = Path.Combine (Path.GetTempPath (), "download-" + Guid.NewGuid ());
			Directory.CreateDirectory (targets);

			var download = new norbera.provider.DirectoryQueue (node, Path.Combine (targets, "notes.txt"), System.Threading.CancellationToken.None, "notes");
			download.UpdateMethod = layout;
			var finish = layout.FreeBitmap (download);
			using (var source = node.OpenServer (System.Threading.CancellationToken.None).Result)
				source.CopyTo (download.TestBuilder);
			download.DisposePackage (100);
			download.NavigateDisk (true);
			finish ();
			Assert.Equal (6UL, transferred);
			Assert.Equal ("a note", File.ReadAllText (Path.Combine (targets, "notes.txt")));

			var failed = new norbera.provider.DirectoryQueue (node, Path.Combine (targets, "broken.txt"), System.Threading.CancellationToken.None, "broken");
			failed.TestBuilder.WriteByte (1);
			failed.NavigateDisk (false);
			Assert.False (File.Exists (Path.Combine (targets, "broken.txt")));
		}
	}
}
