/*
 * Fills the base class's grouped entry collections with values read from the editor's lastTimer
 * record. It then starts up to two thread-pool jobs that update some of those entries when they
 * finish: one totals the bytes of a folder's files, the other reads a value through a service.
 * ReplacePartition runs the dataList actions first, builds the entries, then starts FreeCommand
 * and CleanConnection depending on flags. It awaits both jobs in a finally block and then runs
 * either dataList or fontAvailable again. The fields lockMap and lineSet become true only after a
 * job succeeds, so later calls do not repeat a finished job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace merged
{
	sealed class IconSettings : CommandResolver
	{
        /// <summary>
        /// Editor whose lastTimer record supplies nearly every value shown; ReplacePartition reads
        /// it afresh on each run.
        /// </summary>
        readonly EditorType currentId;
        /// <summary>
        /// Callback handed to userDataHandle together with the folder entry; this class never
        /// invokes it itself.
        /// </summary>
        readonly Action childId;
        /// <summary>
        /// Byte total from the last successful RebuildPath call; null until one succeeds.
        /// </summary>
        ulong? activeLog;
        /// <summary>
        /// Set true only after FreeCommand succeeds, after which ReplacePartition no longer starts
        /// the size scan.
        /// </summary>
        bool lockMap;
        /// <summary>
        /// First string of the first row returned by the query in CleanConnection, or null when the
        /// query returned no rows.
        /// </summary>
        string firstHandler;
        /// <summary>
        /// Set true only after CleanConnection succeeds, so a failed query is retried on the next
        /// run.
        /// </summary>
        bool lineSet;

        /// <summary>
        /// Only stores the arguments; no entry is built until ReplacePartition runs.
        /// </summary>
        public IconSettings(norbera.presenter.DetailsVM details, EditorType editorType, Action onChanged) : base(details)
        {
            childId = onChanged;
            currentId = editorType;
        }
    
        protected override async Task ReplacePartition()
        {
            // The dataList actions run before any entry is added; the same list may run again at
            // the end.
            foreach(var step in dataList)
                step();

            // Collects the background jobs so the finally block awaits them even when building the
            // entries throws part way through.
            var queue = new List<Task>();
            try
            {
                // The same previousWindow path is later scanned recursively by RebuildPath.
                var releaseFolder = new DirectoryInfo(currentId.lastTimer.previousWindow);
                userDataHandle.Add(MemoryDesigner.PublishResource(10573), BuildActivator());
                // The value joins two flag-chosen pieces with a fixed middle piece, so each of the
                // four flag combinations gives its own text.
                userDataHandle.Add(MemoryDesigner.PublishResource(11847), (currentId.lastTimer.lastTimer ? MemoryDesigner.PublishResource(11881) : MemoryDesigner.PublishResource(11860)) + MemoryDesigner.PublishResource(11898) + (currentId.lastTimer.pathToken ? MemoryDesigner.PublishResource(11932) : MemoryDesigner.PublishResource(11909)), null, MemoryDesigner.PublishResource(11951));
                userDataHandle.Add(MemoryDesigner.PublishResource(11992), DeviceToken.Platform.nativeIO.IncreaseFile(releaseFolder), childId, DeviceToken.aku.platform.resources.JoinCommand);

                // Whitespace-only or null text gives a null value; otherwise ToggleActivator
                // splits it over two lines.
                managerAvailable.Add(MemoryDesigner.PublishResource(10783), string.IsNullOrWhiteSpace(currentId.lastTimer.lineSet) ? null : ToggleActivator(currentId.lastTimer.lineSet));
                managerAvailable.Add(MemoryDesigner.PublishResource(10792), string.IsNullOrEmpty(currentId.lastTimer.parentReason) ? null : currentId.lastTimer.parentReason);
                queryHandle.Add(MemoryDesigner.PublishResource(8014), DeployProcess(currentId.lastTimer.logInstance, null, currentId.lastTimer.dataList));
                outputEnabled.Add(MemoryDesigner.PublishResource(10939), string.IsNullOrEmpty(currentId.lastTimer.fontAvailable) ? null : currentId.lastTimer.fontAvailable);

                // When both strings are empty, all four keys get the cancelHandle placeholder.
                // Otherwise only two keys are added, and the lockMap text has one resource
                // substring removed.
                if(new[] { currentId.lastTimer.currentId, currentId.lastTimer.lockMap }.All(string.IsNullOrEmpty))
                {
                    foreach(var medium in new[] { MemoryDesigner.PublishResource(10975), MemoryDesigner.PublishResource(10498), MemoryDesigner.PublishResource(10475), MemoryDesigner.PublishResource(11000) })
                    	rootAddress.Add(medium, FileInfo.cancelHandle);
                }
                else
                {
                	rootAddress.Add(MemoryDesigner.PublishResource(11000), string.IsNullOrEmpty(currentId.lastTimer.currentId) ? null : currentId.lastTimer.currentId);
                	rootAddress.Add(MemoryDesigner.PublishResource(10975), string.IsNullOrEmpty(currentId.lastTimer.lockMap) ? FileInfo.cancelHandle : currentId.lastTimer.lockMap.Replace(MemoryDesigner.PublishResource(2564), ""));
                }

                // Three cases. All three strings empty: both groups get placeholders. Only
                // valuesLength may be set: it is shown and parentReason gets placeholders.
                // Otherwise valuesLength, childId and firstHandler are shown.
                if (new[] { currentId.lastTimer.valuesLength, currentId.lastTimer.childId, currentId.lastTimer.firstHandler }.All(string.IsNullOrEmpty))
                {
                    foreach (var medium in new[] { MemoryDesigner.PublishResource(10939), MemoryDesigner.PublishResource(10406), MemoryDesigner.PublishResource(10419), MemoryDesigner.PublishResource(10448) })
                    	userDataLength.Add(medium, FileInfo.cancelHandle);
                    foreach (var medium in new[] { MemoryDesigner.PublishResource(10975), MemoryDesigner.PublishResource(10498), MemoryDesigner.PublishResource(10475), MemoryDesigner.PublishResource(11000) })
                    	parentReason.Add(medium, FileInfo.cancelHandle);
                }
                else if (new[] { currentId.lastTimer.childId, currentId.lastTimer.firstHandler }.All(string.IsNullOrEmpty))
                {
                    userDataLength.Add(MemoryDesigner.PublishResource(10939), string.IsNullOrEmpty(currentId.lastTimer.valuesLength) ? null : currentId.lastTimer.valuesLength);
                    foreach (var medium in new[] { MemoryDesigner.PublishResource(10975), MemoryDesigner.PublishResource(10498), MemoryDesigner.PublishResource(10475), MemoryDesigner.PublishResource(11000) })
                    	parentReason.Add(medium, FileInfo.cancelHandle);
                }
                else
                {
                    userDataLength.Add(MemoryDesigner.PublishResource(10939), string.IsNullOrEmpty(currentId.lastTimer.valuesLength) ? null : currentId.lastTimer.valuesLength);
                    parentReason.Add(MemoryDesigner.PublishResource(11000), string.IsNullOrEmpty(currentId.lastTimer.childId) ? null : currentId.lastTimer.childId);
                    parentReason.Add(MemoryDesigner.PublishResource(10975), string.IsNullOrEmpty(currentId.lastTimer.firstHandler) ? FileInfo.cancelHandle : currentId.lastTimer.firstHandler.Replace(MemoryDesigner.PublishResource(2564), ""));
                }

                // These keys have no source here and always receive the cancelHandle placeholder.
                childOutput.Add(MemoryDesigner.PublishResource(10664), FileInfo.cancelHandle);
                managerAvailable.Add(MemoryDesigner.PublishResource(10809), FileInfo.cancelHandle);
                managerAvailable.Add(MemoryDesigner.PublishResource(10846), FileInfo.cancelHandle);
                managerAvailable.Add(MemoryDesigner.PublishResource(10879), FileInfo.cancelHandle);
                idHandle.Add(MemoryDesigner.PublishResource(10714), FileInfo.cancelHandle);
                idHandle.Add(MemoryDesigner.PublishResource(10725), FileInfo.cancelHandle);
                queryHandle.Add(MemoryDesigner.PublishResource(11128), FileInfo.cancelHandle);
                queryHandle.Add(MemoryDesigner.PublishResource(11149), FileInfo.cancelHandle);
                queryHandle.Add(MemoryDesigner.PublishResource(11166), FileInfo.cancelHandle);
                queryHandle.Add(MemoryDesigner.PublishResource(11193), FileInfo.cancelHandle);
                optionsInitialized.Add(MemoryDesigner.PublishResource(11308), FileInfo.cancelHandle);
                optionsInitialized.Add(MemoryDesigner.PublishResource(11327), FileInfo.cancelHandle);
                optionsInitialized.Add(MemoryDesigner.PublishResource(11354), FileInfo.cancelHandle);
                idToken.Add(MemoryDesigner.PublishResource(10331), FileInfo.cancelHandle);
                
                // Worked example: rootKeywords and windowCount set, generatorHeader null,
                // logInstance "4.0", and two ClientOptions in UncheckQueue. Then imageSize is 3
                // and the text is built from 2 and 3.
                if(currentId.lastTimer.addressCount)
                {
                    // Lazy query; each Count() call below enumerates UncheckQueue again.
                    var exportContext = currentId.lastTimer.userDataID.UncheckQueue.Where(instance => instance as ClientOptions != null).Cast<ClientOptions>();
             
                    var imageSize = 0;
                    if (currentId.lastTimer.rootKeywords != null)
                        imageSize++;
                    if (currentId.lastTimer.windowCount != null)
                        imageSize++;
                    if (currentId.lastTimer.generatorHeader != null)
                        imageSize++;
                    // Version's constructor throws on a null or malformed logInstance, which skips
                    // the rest of the try block.
                    if(new Version(currentId.lastTimer.logInstance).Major > 3)
                    {
                        if (exportContext.Count() > 0)
                            imageSize++;
                    }
                    userDataHandle[MemoryDesigner.PublishResource(10552)].Value = exportContext.Count().ToString(MemoryDesigner.PublishResource(12009)) + MemoryDesigner.PublishResource(12014) + imageSize.ToString(MemoryDesigner.PublishResource(12009)) + MemoryDesigner.PublishResource(12029);
                }

                // Until the scan finishes, the entry shows the userDataList placeholder and Size
                // is null; FreeCommand overwrites both.
                if(!lockMap)
                {
                    userDataHandle[MemoryDesigner.PublishResource(8390)].Value = FileInfo.userDataList;
                    urlInitialized.Size = null;
                    // FreeCommand writes the shared fields and entries from a thread-pool thread.
                    queue.Add(Task.Run(() => FreeCommand()));
                }

                // The query runs only when addressCount is set and no earlier query succeeded.
                if(currentId.lastTimer.addressCount && !lineSet)
                	queue.Add(Task.Run(() => CleanConnection()));

                if(currentId.lastTimer.userDataLength != MemoryDesigner.PublishResource(12040))
                {
                    // Awaited while the background jobs may still be running.
                    var editors = await ComponentManager.QuoteBookmark(new ComponentManager.AddinQueue(currentId));
                    GenerateComponent(editors);
                }
            }
            finally
            {
                try
                {
                    // If a job failed, its exception is rethrown here, but the inner finally still
                    // runs the closing actions.
                    await Task.WhenAll(queue.ToArray());
                }
                finally
                {
                    // addressCount picks which action list closes the run: dataList again, or
                    // fontAvailable.
                    if(!currentId.lastTimer.addressCount)
                    	foreach(var step in dataList)
                        	step();
                    else
                    	foreach(var step in fontAvailable)
                        	step();
                }
            }
        }

        /// <summary>
        /// Sums the Length of each matching file under previousWindow, including subfolders. A file
        /// whose Length throws IOException is logged through formatPath and skipped. An empty
        /// folder gives 0.
        /// </summary>
        public static ulong RebuildPath(TextFileTree pathSet)
        {
            ulong size = 0;
            // Disposed after the loop, including when enumerating the folder throws.
            using (var formatPath = DialogQueue.FormatMenuItem(MemoryDesigner.PublishResource(11529)))
            {
                foreach (var fileInfo in new DirectoryInfo(pathSet.previousWindow).EnumerateFiles(MemoryDesigner.PublishResource(11562), SearchOption.AllDirectories))
                {
                    try
                    {
                        size += (ulong)fileInfo.Length;
                    }
                    catch (IOException exception)
                    {
                        formatPath.FormatMenuItem(exception, DialogQueue.MenuItemList.versionInstance);
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// Splits text longer than two characters at Length / 2 with a newline. For example,
        /// "abcde" gives "ab", a newline, then "cde", because integer division puts the shorter
        /// half first. Text of one or two characters is wrapped unchanged, and null stays null.
        /// </summary>
        object ToggleActivator(string image)
        {
            if (image == null)
                return null;

            if (image.Length > 2)
                return new ProcessSettings(image.Substring(0, image.Length / 2) + Environment.NewLine + image.Substring(image.Length / 2));
            else
                return new ProcessSettings(image);
        }

        /// <summary>
        /// A false pathToken gives one fixed text without parsing the version. Otherwise version
        /// 10.0 gives the second text, and any major below 10 or exactly 10.1 gives the third. For
        /// example, "9.5" takes the third branch, while "10.2" or "11.0" falls through to the last.
        /// </summary>
        string BuildActivator()
        {
            if (!currentId.lastTimer.pathToken)
                return MemoryDesigner.PublishResource(11565);

            var tuple = new Version(currentId.lastTimer.logInstance);
            if (tuple.Major == 10)
            {
                if (tuple.Minor == 0)
                    return MemoryDesigner.PublishResource(11616);
            }
            if (tuple.Major < 10
                     || (tuple.Major == 10
                         && tuple.Minor == 1))
                return MemoryDesigner.PublishResource(11695);
            return MemoryDesigner.PublishResource(11776);
        }

        /// <summary>
        /// On success it stores the total, sets lockMap, and shows the total formatted by
        /// DisposeFile. On failure it resets Size, shows the lockCollection placeholder and
        /// rethrows so Task.WhenAll sees the error; lockMap stays false so the next run retries.
        /// </summary>
        void FreeCommand()
        {
            try
            {
                activeLog = RebuildPath(currentId.lastTimer);
                lockMap = true;
                urlInitialized.Size = activeLog;
                userDataHandle[MemoryDesigner.PublishResource(8390)].Value = DisposeFile(activeLog);
            }
            catch
            {
                urlInitialized.Size = null;
                userDataHandle[MemoryDesigner.PublishResource(8390)].Value = FileInfo.lockCollection;
                throw;
            }
        }

        /// <summary>
        /// Shows the userDataList placeholder while the service call runs.
        /// </summary>
        async Task CleanConnection()
        {
            childOutput[MemoryDesigner.PublishResource(10635)].Value = FileInfo.userDataList;
            try
            {
                var service = currentId.Sort(MemoryDesigner.PublishResource(12065));
                using (var table = EditorOptions.FormatMenuItem(name: null))
                {
                    // The rows are read from the same table only after RegisterDisk has completed.
                    await service.RegisterDisk(OutlineTable.DeleteBitmap(table), CancellationToken.None);
                    var rows = PageSerializer.CloneToolbox(OutlineTable.DeleteBitmap(table), MemoryDesigner.PublishResource(12146));
                    if (rows != null && rows.Any())
                        firstHandler = rows.First().Value?.First();
                    else
                        firstHandler = null;
                }

                lineSet = true;
                // A query with no rows leaves firstHandler null, so the lockCollection placeholder
                // is shown.
                childOutput[MemoryDesigner.PublishResource(10635)].Value = firstHandler ?? FileInfo.lockCollection;
            }
            catch
            {
                // Restores the placeholder and rethrows; lineSet stays false, so the query is
                // attempted again on the next run.
                childOutput[MemoryDesigner.PublishResource(10635)].Value = FileInfo.lockCollection;
                throw;
            }
        }
	}
}
