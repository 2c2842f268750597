/*
 * Saves the downloadable files of SnapchatStory items into JoinRegistry. Each file is named after
 * the file name in its story's Url. Downloads run as asynchronous continuations, and
 * normalExtractedCount counts the files actually written. Progress is reported once per story,
 * including stories with nothing to download.
 */
namespace merged {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Newtonsoft.Json;
	using norbera.presenter.DataViewModels;
	using AssemblyConverter = norbera.presenter.AssemblyConverter;
	
	sealed class PageHelper : ProjectSerializer {
		public PageHelper ()
		{
		}
		
		public override String DisableComponent
		{
			get { return MemoryDesigner.PublishResource (73997);}
		}
		public override String TestConnection
		{
			get { return EditOutline;}
		}
		public override String
		EditOutline
		{
			get { return MemoryDesigner.PublishResource (74030);}
		}
		protected override norbera.presenter.DVMTagAttribute [] 
		UnregisterPane
		{
			get {
				return new[] { ActionLoader.JoinCommand (typeof (SnapchatStory))};
			}
		}
		public override void ShowAddin (norbera.presenter.DataViewModel [] a)
		{
			var ps = AssemblyConverter.AttachFile <SnapchatStory, norbera.presenter.DataViewModel> (a, x => x as SnapchatStory);
			if (!Directory.Exists (JoinRegistry)) {
				var dz = Directory.CreateDirectory (JoinRegistry);
			}
			normalExtractedCount = 0;
			var m = new List <Task> ();
			var z = ps.Count ();
			var i = 0;
			// Reports i/z after each story. For example, the third of four stories reports 0.75.
			Action ap = () => {
				var zi = i +1;
				i =zi;
				HideMemory (((float)zi) / z);
			};
			HideMemory (0.0f);
			ViewPackage (false);
			foreach (var s in ps) {
				var sOfMemory = s;
				if (sOfMemory.DownloadFile != null) {
					XmlFileInfo.userDataHandle.LoadActivity (sOfMemory.DownloadFile);
					m.Add (sOfMemory.DownloadFile.OpenServer (CancellationToken.None).ContinueWith (uo => {
						// A null stream writes no file and is not counted, but progress still
						// advances.
						if (uo.Result != null) {
							// FileMode.Create truncates any existing file, so two stories whose
							// Url ends in the same file name leave only one file.
							using (var oi = new System.IO.FileStream (Path.Combine (JoinRegistry, Path.GetFileName (sOfMemory.Url)), FileMode.Create)) {
								uo.Result.CopyTo (oi);
								// Locking on ps keeps the shared count consistent across
								// concurrent continuations.
								lock (ps) normalExtractedCount ++;
							}
						}
						ap ();
					}));
				} else {
					ap ();
				}
			}
			// Only stories with a download add a task, so this waits for those alone before
			// setting the final message.
			Task.WaitAll (m.ToArray ());
			FinalExtractionMessage = MemoryDesigner.PublishResource (74041);
		}
	}
}
