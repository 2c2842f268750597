/*
 * Fills a details view with label and value rows describing the queue entry held in
 * lockCollection.aet, and loads its disk size and external info in the background. ToggleRegistry
 * runs the vv callbacks, then adds rows to the inherited collections (vs, activeColor,
 * addressLength, addressHeader, nextWrapper, nextLog and others). Rows whose value is slow to get
 * are given a placeholder, and LoadDiskSize and LoadExternalInfo fill them in later on thread-pool
 * tasks. Each of those loads is started only until it has once succeeded, tracked by a flag per
 * load. In every case the finally block awaits the background tasks and then runs either the vw or
 * the vv callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using norbera.presenter;

namespace merged
{
	sealed class ActivityToken : XmlFileSerializer
	{
		/// <summary>
		/// Source of every value shown; all rows read from its aet member, and LoadExternalInfo
		/// also calls EnableStore on it.
		/// </summary>
		readonly ServerQueue lockCollection;
		/// <summary>
		/// Passed as the action of the row whose value comes from the nativeIO call on the entry's
		/// directory.
		/// </summary>
		readonly Action openAction;
		ulong? diskSize;

		/// <summary>
		/// Each flag turns true only after its load succeeds, so a load that throws is started
		/// again on the next refresh.
		/// </summary>
		bool diskSizeLoaded, externalInfoLoaded;

		string externalInfo;

		public ActivityToken (DetailsVM parent, ServerQueue e, Action d) : base( parent )
		{
			this.openAction = d;
			lockCollection = e;
		}

		/// <summary>
		/// 配置文件の情報を非同期的に更新する
		/// </summary>
		protected override async Task ToggleRegistry()
		{
			// Run before any rows are added; the finally block runs vv again when aet.eiu is
			// false.
			foreach (Action prop in vv)
				prop();

			// Collected outside the try so the finally block can await whatever tasks were
			// started, even if building the rows throws partway.
			var tasks = new List<Task>();
			try
			{
				var disk = new DirectoryInfo (lockCollection.aet.linePosition);

				// アプリケーション情報

				vs.Add(PartitionFactory.ToggleRegistry(10161), BuildDisk(), null, null);
				// The value joins three strings: the first is chosen by aet.eif, the middle one is
				// fixed, and the last is chosen by aet.eih.
				vs.Add(PartitionFactory.ToggleRegistry(11435), string.Concat(lockCollection.aet.eif ? PartitionFactory.ToggleRegistry(11469) : PartitionFactory.ToggleRegistry(11448), PartitionFactory.ToggleRegistry(11486), lockCollection.aet.eih ? PartitionFactory.ToggleRegistry(11520) : PartitionFactory.ToggleRegistry(11497)), null, PartitionFactory.ToggleRegistry(11539));
				vs.Add(PartitionFactory.ToggleRegistry(11580), DeviceToken.get_ToggleRegistry().get_nativeIO().ToggleRegistry(disk), openAction, DeviceToken.aku.platform.get_resources().get_BuildDisk());

				// システム情報
				activeColor.Add(PartitionFactory.ToggleRegistry(10371), string.IsNullOrWhiteSpace(lockCollection.aet.addressInstance) ? null : BuildDisk(lockCollection.aet.addressInstance), null, null);
				activeColor.Add(PartitionFactory.ToggleRegistry(10380), string.IsNullOrEmpty(lockCollection.aet.addressHeader) ? null : lockCollection.aet.addressHeader, null, null);
				addressLength.Add(PartitionFactory.ToggleRegistry(8109), XmlFileSerializer.BuildDisk(lockCollection.aet.valuesHeader, null, lockCollection.aet.valuesCount), null, null);
				previousMessage.Add(PartitionFactory.ToggleRegistry(10527), string.IsNullOrEmpty(lockCollection.aet.pathID) ? null : lockCollection.aet.pathID, null, null);

				// True only when both rootCaption and managerEnabled are null or empty; then all
				// four labels get the cancelHandle placeholder instead of real values.
				var addressMenu = (lockCollection.aet.rootCaption == null || lockCollection.aet.rootCaption == string.Empty) &&
								  (lockCollection.aet.managerEnabled == null || lockCollection.aet.managerEnabled == string.Empty);
				if (addressMenu)
				{
					foreach (string codeString in new List<string> { PartitionFactory.ToggleRegistry(10563), PartitionFactory.ToggleRegistry(10086), PartitionFactory.ToggleRegistry(10063), PartitionFactory.ToggleRegistry(10588) })
						addressHeader.Add(codeString, FileInfo.cancelHandle, null, null);
				}
				else
				{
					addressHeader.Add(PartitionFactory.ToggleRegistry(10588), string.IsNullOrEmpty(lockCollection.aet.rootCaption) ? null : lockCollection.aet.rootCaption, null, null);
					// The managerEnabled value is shown with one fixed substring removed.
					addressHeader.Add(PartitionFactory.ToggleRegistry(10563), string.IsNullOrEmpty(lockCollection.aet.managerEnabled) ? FileInfo.cancelHandle : lockCollection.aet.managerEnabled.Replace(PartitionFactory.ToggleRegistry(2648), ""), null, null);
				}

				// Three cases: all three fields empty gives placeholders only; only filterMap set
				// shows filterMap plus nextLog placeholders; otherwise filterMap, windowHandle and
				// colorCollection are all shown.
				var webviewMenu = (lockCollection.aet.filterMap == null || lockCollection.aet.filterMap == string.Empty) &&
								  (lockCollection.aet.windowHandle == null || lockCollection.aet.windowHandle == string.Empty) &&
								  (lockCollection.aet.colorCollection == null || lockCollection.aet.colorCollection == string.Empty);
				if (webviewMenu)
				{
					foreach (string userString in new List<string> { PartitionFactory.ToggleRegistry(10527), PartitionFactory.ToggleRegistry(9994), PartitionFactory.ToggleRegistry(10007), PartitionFactory.ToggleRegistry(10036) })
						nextWrapper.Add(userString, FileInfo.cancelHandle, null, null);
					foreach (var valuesMap in new[] { PartitionFactory.ToggleRegistry(10563), PartitionFactory.ToggleRegistry(10086), PartitionFactory.ToggleRegistry(10063), PartitionFactory.ToggleRegistry(10588) })
						nextLog.Add(valuesMap, FileInfo.cancelHandle, null, null);
				}
				else if ((lockCollection.aet.windowHandle == null || lockCollection.aet.windowHandle == string.Empty) &&
						 (lockCollection.aet.colorCollection == null || lockCollection.aet.colorCollection == string.Empty))
				{
					nextWrapper.Add(PartitionFactory.ToggleRegistry(10527), string.IsNullOrEmpty(lockCollection.aet.filterMap) ? null : lockCollection.aet.filterMap, null, null);

					foreach (string activityMessage in new List<string> { PartitionFactory.ToggleRegistry(10563), PartitionFactory.ToggleRegistry(10086), PartitionFactory.ToggleRegistry(10063), PartitionFactory.ToggleRegistry(10588) })
						nextLog.Add(activityMessage, FileInfo.cancelHandle, null, null);
				}
				else
				{
					nextWrapper.Add(PartitionFactory.ToggleRegistry(10527), string.IsNullOrEmpty(lockCollection.aet.filterMap) ? null : lockCollection.aet.filterMap, null, null);
					nextLog.Add(PartitionFactory.ToggleRegistry(10588), string.IsNullOrEmpty(lockCollection.aet.windowHandle) ? null : lockCollection.aet.windowHandle, null, null);
					nextLog.Add(PartitionFactory.ToggleRegistry(10563), string.IsNullOrEmpty(lockCollection.aet.colorCollection) ? FileInfo.cancelHandle : lockCollection.aet.colorCollection.Replace(PartitionFactory.ToggleRegistry(2648), ""), null, null);
				}

				// These rows always start with the cancelHandle placeholder.
				vt.Add(PartitionFactory.ToggleRegistry(10252), FileInfo.cancelHandle, null, null);
				activeColor.Add(PartitionFactory.ToggleRegistry(10397), FileInfo.cancelHandle, null, null);
				activeColor.Add(PartitionFactory.ToggleRegistry(10434), FileInfo.cancelHandle, null, null);
				activeColor.Add(PartitionFactory.ToggleRegistry(10467), FileInfo.cancelHandle, null, null);
				cancelHandle.Add(PartitionFactory.ToggleRegistry(10302), FileInfo.cancelHandle, null, null);
				cancelHandle.Add(PartitionFactory.ToggleRegistry(10313), FileInfo.cancelHandle, null, null);
				addressLength.Add(PartitionFactory.ToggleRegistry(10716), FileInfo.cancelHandle, null, null);
				addressLength.Add(PartitionFactory.ToggleRegistry(10737), FileInfo.cancelHandle, null, null);
				addressLength.Add(PartitionFactory.ToggleRegistry(10754), FileInfo.cancelHandle, null, null);
				addressLength.Add(PartitionFactory.ToggleRegistry(10781), FileInfo.cancelHandle, null, null);
				valuesCount.Add(PartitionFactory.ToggleRegistry(10896), FileInfo.cancelHandle, null, null);
				valuesCount.Add(PartitionFactory.ToggleRegistry(10915), FileInfo.cancelHandle, null, null);
				valuesCount.Add(PartitionFactory.ToggleRegistry(10942), FileInfo.cancelHandle, null, null);
				valuesHeader.Add(PartitionFactory.ToggleRegistry(9919), FileInfo.cancelHandle, null, null);

				if (lockCollection.aet.eiu)
				{
					var paths = lockCollection.aet.eip.get_ToggleRegistry().Where(a => a is PluginToken).Cast<PluginToken>();

					// Counts how many of eir, eis and eit are non-null, plus one when the major
					// version is above 3 and at least one PluginToken exists. Example: eir and eit
					// set, version 5.x, 2 plugins gives by = 3, and the row reads "2", separator,
					// "3", suffix.
					var by = 0;
					if (lockCollection.aet.eir != null)
						by++;
					if (lockCollection.aet.eis != null)
						by++;
					if (lockCollection.aet.eit != null)
						by++;
					// new Version throws if valuesHeader is not a parsable version string, which
					// ends the row building and moves on to the finally block.
					if (new Version(lockCollection.aet.valuesHeader).Major > 3)
					{
						if (paths.Count() > 0)
							by++;
					}
					vs[PartitionFactory.ToggleRegistry(10140)].Value = paths.Count().ToString(PartitionFactory.ToggleRegistry(11597)) + PartitionFactory.ToggleRegistry(11602) + by.ToString(PartitionFactory.ToggleRegistry(11597)) + PartitionFactory.ToggleRegistry(11617);
				}

				// 解析情報ディスクは、裏で取るのみで情報表示を待たない
				if (!diskSizeLoaded)
				{
					// Shows the loading placeholder and clears vr.Size until LoadDiskSize reports
					// a result.
					vs [PartitionFactory.ToggleRegistry(8148)].Value = FileInfo.userDataList;
					vr.Size = null;
					tasks.Add(Task.Run (LoadDiskSize));
				}

				// Unityのみ外部ソフトウェア情報を非同期的に取得する
				if (lockCollection.aet.eiu && !externalInfoLoaded)
				{
					tasks.Add(Task.Run (LoadExternalInfo));
				}

				// 自動更新の状況を更新する
				if (lockCollection.aet.previousMessage != PartitionFactory.ToggleRegistry(11628))
				{
					var checkMenu = await AssistantSettings.ToggleRegistry(new AssistantSettings.DomainOptions(lockCollection));

					BuildDisk(checkMenu);
				}
			}
			finally
			{
				// The nested finally makes sure the callbacks still run when WhenAll rethrows an
				// exception from a background load.
				try
				{
					await Task.WhenAll (tasks.ToArray());
				}
				finally
				{
					if (lockCollection.aet.eiu)
						foreach (var t in vw)
							t();
					else
						foreach (var t in vv)
							t();
				}
			}

		}

		/// <summary>
		/// Sums the lengths of files matching a pattern in the directory at linePosition and all
		/// its subdirectories. Example: two files of 100 and 250 bytes give 350. Only IOException
		/// while reading one file's length is caught, logged and skipped; errors from the
		/// enumeration itself reach the caller.
		/// </summary>
		public static ulong BuildDisk (MenuItemScope a)
		{
			ulong totalSize = 0;

			using (var logScope = BookmarkCollection.ToggleRegistry(PartitionFactory.ToggleRegistry(11117)))
			foreach (var f in new DirectoryInfo(a.linePosition).EnumerateFiles(PartitionFactory.ToggleRegistry(11150), SearchOption.AllDirectories))
			{
				try {
					totalSize += (ulong)f.Length;
				} catch (IOException e) {
					logScope.ToggleRegistry(e, BookmarkCollection.ActivityDictionary.cancelHandle);
				}
			}

			return totalSize;
		}

		/// <summary>
		/// Null stays null. A string longer than 2 characters is split at Length / 2, so "abcde"
		/// becomes "ab", a newline, then "cde"; shorter strings are wrapped unchanged.
		/// </summary>
		object BuildDisk(string a)
		{
			if (a == null)
				return null;

			if (a.Length > 2)
				return new ProcessSettings (a.Substring(0, a.Length / 2) + Environment.NewLine + a.Substring(a.Length / 2));
			else
				return new ProcessSettings (a);
		}

		/// <summary>
		/// Picks a label by aet.eih and the version: 10.0 gives one string, anything below 10 or
		/// exactly 10.1 a second, and 10.2 or above a third; for example 9.5 takes the second.
		/// </summary>
		string BuildDisk ()
		{
			if (!lockCollection.aet.eih)
				return PartitionFactory.ToggleRegistry(11153);

			var ver = new Version (lockCollection.aet.valuesHeader);
	
			if (ver.Major == 10 && ver.Minor == 0)
				return PartitionFactory.ToggleRegistry(11204);
			else if (ver.Major < 10 || (ver.Major == 10 && ver.Minor == 1))
				return PartitionFactory.ToggleRegistry(11283);
			else
				return PartitionFactory.ToggleRegistry(11364);
		}

		/// <summary>
		/// On success it caches the size, sets the flag and shows the formatted size. On failure it
		/// shows the error placeholder and rethrows, so WhenAll in ToggleRegistry sees the
		/// exception.
		/// </summary>
		void LoadDiskSize()
		{
			try
			{
				diskSize = new ulong?(BuildDisk (lockCollection.aet));
				diskSizeLoaded = true;

				vr.Size = diskSize;
				vs [PartitionFactory.ToggleRegistry(8148)].Value = base.BuildDisk(diskSize);
			}
			catch
			{
				vr.Size = default(ulong?);
				vs [PartitionFactory.ToggleRegistry(8148)].Value = FileInfo.lockCollection;

				throw;
			}
		}

		/// <summary>
		/// Copies data from the store returned by EnableStore into a stream, parses it with fmd,
		/// and keeps the first value of the first entry, or null if nothing was found.
		/// </summary>
		async Task LoadExternalInfo()
		{
			try
			{
				vt [PartitionFactory.ToggleRegistry(10223)].Value = FileInfo.userDataList;

				var dt = lockCollection.EnableStore(PartitionFactory.ToggleRegistry(11653));

				using (var cs = ImageCollection.ToggleRegistry(null))
				{
					await dt.CopyPage(PackageResolver.BuildDisk(cs), System.Threading.CancellationToken.None);

					var dic = GroupInvoker.fmd(PackageResolver.BuildDisk(cs), PartitionFactory.ToggleRegistry(11734));

					externalInfo = dic != null && dic.Any() ? dic.First().Value?.First() : null;
				}

				externalInfoLoaded = true;

				// A null result shows the same placeholder used for failures.
				vt [PartitionFactory.ToggleRegistry(10223)].Value = externalInfo != null ? externalInfo : FileInfo.lockCollection;
			}
			catch
			{
				// Rethrown after the error placeholder is set, so the flag stays false and the
				// load is tried again on the next refresh.
				vt [PartitionFactory.ToggleRegistry(10223)].Value = FileInfo.lockCollection;

				throw;
			}
		}
	}
}
