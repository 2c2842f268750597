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

		/// <summary>
		/// A photo of a backup (its row in the Manifest.db the test makes) becomes the program's
		/// photo model, which reads its size and its Exif details from the stored file.
		/// </summary>
		[Fact]
		public void APhotoOfABackupShowsItsExifDetails ()
		{
			var folder = Path.Combine (Path.GetTempPath (), "backup-" + Guid.NewGuid ());
			Directory.CreateDirectory (folder);
			File.WriteAllText (Path.Combine (folder, "Info.plist"), "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>Unique Identifier</key><string>0001</string><key>Product Version</key><string>16.1</string></dict></plist>");
			File.WriteAllText (Path.Combine (folder, "Manifest.plist"), "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>IsEncrypted</key><false/></dict></plist>");
			var fileID = Convert.ToHexString (System.Security.Cryptography.SHA1.HashData (Encoding.UTF8.GetBytes ("CameraRollDomain-Media/DCIM/100APPLE/IMG_0001.JPG"))).ToLowerInvariant ();
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + Path.Combine (folder, "Manifest.db") + ";Pooling=False")) {
				connection.Open ();
				var command = connection.CreateCommand ();
				command.CommandText = "CREATE TABLE Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB);" +
					"INSERT INTO Files VALUES ($id, 'CameraRollDomain', 'Media/DCIM/100APPLE/IMG_0001.JPG', 1, NULL);";
				command.Parameters.AddWithValue ("$id", fileID);
				command.ExecuteNonQuery ();
			}
			Directory.CreateDirectory (Path.Combine (folder, fileID.Substring (0, 2)));
			File.WriteAllBytes (Path.Combine (folder, fileID.Substring (0, 2), fileID), Photo ());

			var record = (ClientOptions) new TextFileTree (folder, null).userDataID [TextFileTree.JoinCommand ("CameraRollDomain", "Media/DCIM/100APPLE/IMG_0001.JPG", null)];
			var photo = new ImageVM (new ServerLoader (record, default (DirectoryFactory)));
			Assert.Equal ((ulong) Photo ().Length, photo.fileSize);
			Assert.Equal (640u, photo.ImageWidth);
			Assert.Equal (480u, photo.ImageHeight);
			Assert.Equal ("TestCam", photo.CameraModel);
			Assert.Equal (string.Empty, photo.LensModel);
		}
	}
}
