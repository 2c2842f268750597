using System;
using System.Linq;
using Foundation;
using AppKit;
using System.IO;
using ObjCRuntime;
using System.Net.Http;
using Newtonsoft.Json;
using merged;
#if MAC
#endif

namespace hitagux.Mac
{
	/// <summary>
	/// Moves the selected files into a chosen destination folder.
	/// </summary>
	sealed class PageService : StoreScope
	{
		readonly TreeNodeSerializer urlInitialized;
		readonly Lazy<string[]> userDataHandle;
		NSUrl childOutput;

		public PageService (TreeNodeSerializer treeNodeSerializer)
		{
			this.urlInitialized = treeNodeSerializer;
			this.userDataHandle = new Lazy<string[]>(() =>
			{
					return this.urlInitialized.ReturnItems().ToArray();
			});
		}

		/// <summary>
		/// Get all selected filenames and save them.
		/// </summary>
		public void QuoteBookmark ()
		{
			if (childOutput == null)
				return;
			
			urlInitialized.Emit(() =>
			{
				UncheckEditor();
			});
		}

		public string[] DeleteBitmap (NSUrl fileUrl)
		{
			this.childOutput = fileUrl;
			return userDataHandle.Value;
		}

		string[] StoreScope.BuildDisk (NSUrl fileUrl) => DeleteBitmap (fileUrl);

		void StoreScope.ToggleRegistry () => QuoteBookmark ();

		void UncheckEditor ()
		{
			foreach (string path in userDataHandle.Value)
			{
				try
				{
					string destination = childOutput.Append (path, false).Path;
					DirectoryInfo destinationDirectory
					   = Directory.CreateDirectory (Path.GetDirectoryName (destination));
					File.Move (urlInitialized.InterfaceResult (path), destination);
				}
				catch
				{

				}
			}

			urlInitialized.Action ();
		}
	}
}
