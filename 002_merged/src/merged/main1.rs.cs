/*
 * Renders grouped activities into HTML-encoded markup chunks with extracted media files, and
 * separately writes a field sequence per activity through ActionSet. UpdateMethod drives the main
 * path. LoadActivity first writes each blob from the static userDataHandle table to a temporary
 * OutlineTable kept in childOutput. UncheckQueue then groups the activities, and each activity's
 * text and attachments are appended to one StringBuilder. Attachments go through NavigateDisk,
 * which saves their data with FreeDevice, records output paths in a per-chunk mediaLookup and
 * appends lines from FreeBitmap. On a size limit, a group end or a group's first deleted activity,
 * the BitmapStream delegate wraps the builder and mediaLookup into a DeploymentStack via
 * UncheckEditor and starts fresh ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AssemblyConverter = norbera.presenter.AssemblyConverter;

namespace merged
{
    /// <summary>
    /// All state is static, so overlapping UpdateMethod enumerations share childOutput and
    /// mediaTypes.
    /// </summary>
    public sealed class DomainSite
    {
        public static char urlInitialized;

        /// <summary>
        /// Ordered table from resource-string key to a delegate returning bytes; LoadActivity walks
        /// it in insertion order, and FreeBitmap later finds the written files by these same keys
        /// through childOutput.
        /// </summary>
        public readonly static System.Collections.Specialized.OrderedDictionary userDataHandle;

        /// <summary>
        /// Temporary files written by LoadActivity, keyed like userDataHandle; UpdateMethod's
        /// finally block disposes and clears them.
        /// </summary>
        public static IDictionary<string, OutlineTable> childOutput;

        /// <summary>
        /// Maps the token returned by AssemblyConverter.SaveDeployment to a type string;
        /// NavigateDisk uses the rootAddress entry when classification throws.
        /// </summary>
        private readonly static Dictionary<AssemblyConverter.CommandToken, string> mediaTypeNames;

        /// <summary>
        /// Cache from output media path to type string, filled by NavigateDisk and read by
        /// FreeBitmap; it is not cleared here, so entries outlive a single UpdateMethod run.
        /// </summary>
        private static Dictionary<string, string> mediaTypes;

        /// <summary>
        /// Flushes the current chunk: renamed and anyDeleted become the urlInitialized and
        /// userDataHandle flags of the returned DeploymentStack.
        /// </summary>
        public delegate DeploymentStack BitmapStream(bool renamed, bool anyDeleted);

        public delegate byte[] VectorSettings();

        static DomainSite()
        {
            var requestDestination = new System.Collections.Specialized.OrderedDictionary();
            // Two different keys here both produce DeleteBuilder bytes; OrderedDictionary.Add
            // throws on a repeated key, so every key in this table must be distinct.
            requestDestination.Add(MemoryDesigner.PublishResource(7868), new VectorSettings(() => DeviceToken.Platform.resources.DeleteBuilder));
            requestDestination.Add(MemoryDesigner.PublishResource(78374), new VectorSettings(() => DeviceToken.Platform.resources.DeleteBuilder));
            requestDestination.Add(MemoryDesigner.PublishResource(72030), new VectorSettings(() => DeviceToken.Platform.resources.RebuildBuilder));
            requestDestination.Add(MemoryDesigner.PublishResource(78401), new VectorSettings(() => DeviceToken.Platform.resources.DeployProcess));
            requestDestination.Add(MemoryDesigner.PublishResource(78412), new VectorSettings(() => DeviceToken.Platform.resources.BuildActivator));
            requestDestination.Add(MemoryDesigner.PublishResource(7879), new VectorSettings(() => DeviceToken.Platform.resources.ToggleActivator));
            requestDestination.Add("", new VectorSettings(() => DeviceToken.Platform.resources.RebuildPath));
            requestDestination.Add(MemoryDesigner.PublishResource(6900), new VectorSettings(() => DeviceToken.Platform.resources.ExitGroup));
            requestDestination.Add(MemoryDesigner.PublishResource(78429), new VectorSettings(() => DeviceToken.Platform.resources.FreeCommand));
            userDataHandle = requestDestination;
            childOutput = new Dictionary<string, OutlineTable>();
            // Several tokens share a type string; a SaveDeployment result missing from this map
            // throws KeyNotFoundException, which NavigateDisk's catch turns into the rootAddress
            // entry.
            mediaTypeNames = new Dictionary<AssemblyConverter.CommandToken, string> { { AssemblyConverter.CommandToken.rootAddress, "" }, { AssemblyConverter.CommandToken.userDataLength, "" }, { AssemblyConverter.CommandToken.urlInitialized, MemoryDesigner.PublishResource(78450) }, { AssemblyConverter.CommandToken.userDataHandle, MemoryDesigner.PublishResource(78450) }, { AssemblyConverter.CommandToken.outputEnabled, MemoryDesigner.PublishResource(78463) }, { AssemblyConverter.CommandToken.managerAvailable, MemoryDesigner.PublishResource(78480) }, { AssemblyConverter.CommandToken.idHandle, MemoryDesigner.PublishResource(78480) }, { AssemblyConverter.CommandToken.childOutput, MemoryDesigner.PublishResource(78463) } };
            mediaTypes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Writes a header, then seven fields per activity through ActionSet.PublishResource; every
        /// string field passes through FormCollection.IncreaseFile first, while the deleted flag is
        /// written as is.
        /// </summary>
        public static void AddDomain(OptionsResolver[] selector, System.IO.TextWriter writerResult)
        {
            writerResult.Write(MemoryDesigner.PublishResource(78269));
            Func<string, string> @do = FormCollection.IncreaseFile;
            foreach (var listBefore in selector)
            {
                ActionSet.PublishResource(writerResult, @do(listBefore.Id), false, false);
                // The two party columns swap on IsFromMe: a sent activity gets the fixed resource
                // string first and the ToggleVector result second, a received one the reverse.
                ActionSet.PublishResource(writerResult, @do(listBefore.IsFromMe ? MemoryDesigner.PublishResource(74781) : AssemblyConverter.ToggleVector(listBefore)), false, false);
                ActionSet.PublishResource(writerResult, @do(listBefore.IsFromMe ? AssemblyConverter.ToggleVector(listBefore) : MemoryDesigner.PublishResource(74781)), false, false);
                // Date is shifted to local time before formatting, and any trailing Z characters
                // left by the format are trimmed.
                ActionSet.PublishResource(writerResult, @do(listBefore.Date.ToLocalTime().ToString(MemoryDesigner.PublishResource(75327)).TrimEnd('Z')), false, false);
                ActionSet.PublishResource(writerResult, @do(listBefore.State), false, false);
                ActionSet.PublishResource(writerResult, listBefore.deleted, false);
                // Only the message, the last field of each activity, passes true as the final
                // argument.
                ActionSet.PublishResource(writerResult, @do(listBefore.Message), false, true);
            }
        }

        /// <summary>
        /// Packs the builder text, the current media map, folder and the two flags into a
        /// DeploymentStack. It then hands the caller a new empty map through the ref parameter and
        /// empties the builder, so the next chunk starts blank while the returned package keeps the
        /// old map.
        /// </summary>
        public static DeploymentStack UncheckEditor(System.Text.StringBuilder stringBuilder, ref Dictionary<string, OutlineTable> childOutput, string output, bool renamed, bool anyDeleted)
        {
            var resultPackage = new DeploymentStack
            {
                idHandle = stringBuilder.ToString(),
                managerAvailable = childOutput,
                childOutput = output,
                urlInitialized = renamed,
                userDataHandle = anyDeleted
            };
            childOutput = new Dictionary<string, OutlineTable>();
            stringBuilder.Length = 0;
            return resultPackage;
        }

        /// <summary>
        /// For every userDataHandle entry, creates a temporary OutlineTable, stores it in
        /// childOutput under the same key and writes the delegate's bytes to its path.
        /// </summary>
        public static void LoadActivity()
        {
            foreach (System.Collections.DictionaryEntry tuple in userDataHandle)
            {
                var fileKey = (string)tuple.Key;
                var valueSelect = (VectorSettings)tuple.Value;
                childOutput[fileKey] = EditorOptions.FormatMenuItem(name: null);
                System.IO.File.WriteAllBytes(OutlineTable.DeleteBitmap(childOutput[fileKey]), valueSelect());
            }
        }

        /// <summary>
        /// The group key falls back from Group to ToggleVector to a fixed resource string. Example:
        /// Groups "a", null (ToggleVector "b"), "a" give keys "a" and "b", with two and one
        /// activities. Each value is a lazy Where that is re-run over activities every time it is
        /// enumerated, so activities should stay stable while the result is in use.
        /// </summary>
        public static IDictionary<string, IEnumerable<OptionsResolver>> UncheckQueue(IEnumerable<OptionsResolver> activities)
        {
            Func<OptionsResolver, string> groupKey = activity => activity.Group ?? AssemblyConverter.ToggleVector(activity) ?? MemoryDesigner.PublishResource(5969);
            return activities.Select(groupKey).Distinct().ToDictionary(key => key, key => activities.Where(activity => groupKey(activity) == key));
        }

        /// <summary>
        /// An iterator, so nothing runs, not even LoadActivity, until the first MoveNext. The
        /// finally block runs when enumeration ends or the enumerator is disposed, releasing the
        /// childOutput files, so consumers must finish or dispose the enumeration to free them.
        /// </summary>
        public static IEnumerable<DeploymentStack> UpdateMethod(IEnumerable<DialogList> activities)
        {
            try
            {
                LoadActivity();
                var groups = UncheckQueue(activities);
                var idCounts = new Dictionary<string, int>();
                var paneList = new System.Text.StringBuilder();
                var mediaLookup = new Dictionary<string, OutlineTable>();
                var folder = "";
                var found = false;
                // The lambda captures paneList, mediaLookup and folder as variables. Each call
                // therefore sees the current group name and swaps in the fresh map that
                // UncheckEditor assigns through ref.
                BitmapStream stream = (renamed, anyDeleted) => UncheckEditor(paneList, ref mediaLookup, folder, renamed, anyDeleted);
                foreach (var groupKey in groups.Keys)
                {
                    var items = new List<AspectConverter>();
                    foreach (var item in groups[groupKey])
                    {
                        // Every item comes from the DialogList input, so the cast recovers the
                        // original type.
                        items.Add(new ConnectionTree.NodeList(item as DialogList));
                    }

                    var conversation = ConnectionTree.PublishResource(items);
                    folder = groupKey;
                    // Each group opens with fixed markup and its HTML-encoded key, and fixed
                    // closing markup is appended at the end of the group.
                    paneList.Append(MemoryDesigner.PublishResource(78499));
                    paneList.Append(MemoryDesigner.PublishResource(116169) + System.Net.WebUtility.HtmlEncode(groupKey) + MemoryDesigner.PublishResource(116272));
                    // found resets per group, so the flush before the first deleted activity
                    // happens once in each group.
                    found = false;
                    foreach (var activity in conversation)
                    {
                        // Activities with neither attachments nor text are dropped.
                        if (TestBuilder(activity))
                        {
                            continue;
                        }

                        // Activities of one resource-string MessageType are only logged with their
                        // Id and produce no markup.
                        if (activity.MessageType == MemoryDesigner.PublishResource(6885))
                        {
                            Console.WriteLine(MemoryDesigner.PublishResource(116283), activity.Id);
                            continue;
                        }

                        // Before a group's first deleted activity, the text gathered so far is
                        // flushed with both flags true, so that chunk ends right before deleted
                        // content. Later deleted activities in the same group do not flush.
                        if (!found && activity.deleted)
                        {
                            found = true;
                            yield return stream(true, found);
                        }

                        // 1024 * 1024 is 1,048,576 characters of builder length; past it, the
                        // chunk is flushed before more is appended.
                        if (paneList.Length > 1024 * 1024)
                        {
                            yield return stream(false, found);
                        }

                        // When the DeviceToken flag is set, every activity gets a date line and
                        // the flag is also passed to RegisterVector; otherwise only activities
                        // with ShowDate get one.
                        var showDates = DeviceToken.ald.AttachClient;
                        if (showDates || activity.ShowDate)
                        {
                            paneList.Append(MemoryDesigner.PublishResource(116356) + string.Format(MemoryDesigner.PublishResource(72573), AssemblyConverter.RegisterVector(activity.Date, showDates)) + MemoryDesigner.PublishResource(116399));
                        }

                        var direction = activity.IsFromMe ? MemoryDesigner.PublishResource(116429) : MemoryDesigner.PublishResource(116420);
                        // Deleted activities replace their MessageType with a fixed resource
                        // string in the opening markup and get an extra marker line.
                        var messageType = activity.deleted ? MemoryDesigner.PublishResource(1681) : activity.MessageType;
                        paneList.AppendFormat(MemoryDesigner.PublishResource(116440), direction, messageType);
                        if (activity.deleted)
                        {
                            paneList.AppendFormat(MemoryDesigner.PublishResource(116483));
                        }

                        // DisposePackage may flush chunks itself when attachments push the builder
                        // past the limit; those chunks are passed straight through.
                        foreach (var part in DisposePackage(activity, idCounts, mediaLookup, paneList, stream, found))
                        {
                            yield return part;
                        }

                        paneList.Append(MemoryDesigner.PublishResource(116550));
                    }

                    paneList.Append(MemoryDesigner.PublishResource(116563));
                    // Every group ends with its own chunk, even when nothing was appended since
                    // the last flush.
                    yield return stream(false, found);
                }
            }
            finally
            {
                // This is the static field holding the files from LoadActivity.
                foreach (var pair in childOutput)
                {
                    pair.Value.Dispose();
                }

                childOutput.Clear();
            }
        }

        /// <summary>
        /// Returns true, meaning skip, only when there are no attachments (null or empty) and the
        /// message is null or empty; any attachment keeps the activity.
        /// </summary>
        private static bool TestBuilder(OptionsResolver activity)
        {
            if (activity.Attachments == null || activity.Attachments.Count == 0)
            {
                return activity.Message == null || activity.Message.Length == 0;
            }

            return false;
        }

        /// <summary>
        /// Renders the attachments first, then each non-blank text segment between U+FFFC marks as
        /// its own HTML-encoded block.
        /// </summary>
        private static IEnumerable<DeploymentStack> DisposePackage(AspectConverter activity, Dictionary<string, int> idCounts, Dictionary<string, OutlineTable> mediaLookup, System.Text.StringBuilder paneList, BitmapStream stream, bool found)
        {
            if (activity.Attachments != null)
            {
                // A null message with attachments becomes empty so it can be split; with no
                // attachments TestBuilder already skipped it, so Message is non-null below.
                if (activity.Message == null)
                {
                    activity.Message = "";
                }

                var placeholders = activity.Message.Split('\uFFFC');
                // Appends one resource string for each attachment beyond the number of U+FFFC
                // marks. Example: "hi" has one segment and zero marks; with two attachments, count
                // runs 0 and 1, appending twice.
                for (var count = placeholders.Length - 1; count < activity.Attachments.Count; count++)
                {
                    activity.Message = activity.Message + MemoryDesigner.PublishResource(74837);
                }
            }

            var segments = activity.Message.Split('\uFFFC');
            for (var index = 0; index < segments.Length; index++)
            {
                // Attachments are taken by index only while index is below segments.Length, so
                // attachments beyond the segment count are not rendered.
                if (activity.Attachments != null && index < activity.Attachments.Count)
                {
                    foreach (var part in NavigateDisk(activity.Attachments[index], idCounts, mediaLookup, paneList, stream, found))
                    {
                        yield return part;
                    }
                }
            }

            for (var index = 0; index < segments.Length; index++)
            {
                if (segments[index].Trim().Length > 0)
                {
                    var sender = "";
                    // The sender name prefix appears only for received activities in a named group
                    // when ShowName is set.
                    if (activity.ShowName && activity.Group != null && !activity.IsFromMe)
                    {
                        sender = MemoryDesigner.PublishResource(117431) + System.Net.WebUtility.HtmlEncode(AssemblyConverter.ToggleVector(activity)) + MemoryDesigner.PublishResource(117482);
                    }

                    paneList.Append(MemoryDesigner.PublishResource(117497) + sender + System.Net.WebUtility.HtmlEncode(segments[index]) + MemoryDesigner.PublishResource(117528));
                }
            }
        }

        /// <summary>
        /// Saves the attachment's media, any TreeNodeList thumbnail and any preview through
        /// FreeDevice, and classifies new media files. It then appends FreeBitmap's lines, flushing
        /// a chunk whenever the builder exceeds 1,048,576 characters.
        /// </summary>
        public static IEnumerable<DeploymentStack> NavigateDisk(OptionsTable attachment, Dictionary<string, int> idCounts, Dictionary<string, OutlineTable> mediaLookup, System.Text.StringBuilder paneList, BitmapStream stream, bool found)
        {
            string mediaPath = null;
            string previewPath = null;
            if (attachment.childOutput != null)
            {
                // mediaPath stays null if there is no media or the write failed; FreeBitmap treats
                // null as missing.
                FreeDevice(attachment.urlInitialized, attachment.childOutput, idCounts, mediaLookup, MemoryDesigner.PublishResource(47028), ref mediaPath);
                if (attachment is TreeNodeList)
                {
                    var node = attachment as TreeNodeList;
                    if (node.managerAvailable != null)
                    {
                        var thumbnailPath = "";
                        // The thumbnail path is not used further here, but the file is still
                        // registered in mediaLookup under it.
                        FreeDevice(node.managerAvailable.urlInitialized, node.managerAvailable.childOutput, idCounts, mediaLookup, MemoryDesigner.PublishResource(47028), ref thumbnailPath);
                    }
                }
            }

            if (attachment.idHandle != null)
            {
                FreeDevice(attachment.urlInitialized, attachment.idHandle, idCounts, mediaLookup, MemoryDesigner.PublishResource(117563), ref previewPath);
            }

            // Classification applies only when userDataHandle equals one resource string. Each
            // path is typed once, because mediaTypes is checked first.
            foreach (var pair in mediaLookup)
            {
                if (attachment.userDataHandle == MemoryDesigner.PublishResource(7868) && !mediaTypes.ContainsKey(pair.Key))
                {
                    // The file is opened with FileShare.ReadWrite, so other open handles to it do
                    // not block the read.
                    using (var site = new ResourceSite(new System.IO.FileStream(OutlineTable.DeleteBitmap(pair.Value), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite)))
                    {
                        try
                        {
                            mediaTypes.Add(pair.Key, mediaTypeNames[AssemblyConverter.SaveDeployment(site)]);
                        }
                        catch
                        {
                            // Any exception, including a token missing from mediaTypeNames, falls
                            // back to the rootAddress type.
                            mediaTypes.Add(pair.Key, mediaTypeNames[AssemblyConverter.CommandToken.rootAddress]);
                        }
                    }
                }
            }

            foreach (var line in FreeBitmap(attachment, mediaPath, previewPath))
            {
                paneList.Append(line);
                if (paneList.Length > 1024 * 1024)
                {
                    yield return stream(false, found);
                }
            }
        }

        /// <summary>
        /// Writes service data to a new temporary OutlineTable. When
        /// AssemblyConverter.ConnectContext reports success, it sets colon to a unique path under
        /// output and records the file in mediaLookup; on failure the temporary file is disposed
        /// and colon is left unchanged.
        /// </summary>
        public static void FreeDevice(string initial, IconService service, Dictionary<string, int> idCounts, Dictionary<string, OutlineTable> mediaLookup, string output, ref string colon)
        {
            var message = ContextManager.ToggleRegistry(initial, ContextManager.ToolbarInvoker.lockCollection, false);
            string baseName;
            string colons;
            string extension;
            ConnectionEditor.IncreaseFile(message, out baseName, out colons, out extension, System.IO.Path.DirectorySeparatorChar);
            // Names longer than 50 characters are replaced by a hex string from a new GUID plus
            // the original extension, keeping paths short.
            if (message.Length > 50)
            {
                message = BitConverter.ToString(Guid.NewGuid().ToByteArray()).Replace(MemoryDesigner.PublishResource(22414), "") + MemoryDesigner.PublishResource(2222) + extension;
            }

            var outline = EditorOptions.FormatMenuItem(name: null);
            var isWorked = false;
            using (var writeStream = new System.IO.FileStream(OutlineTable.DeleteBitmap(outline), System.IO.FileMode.Create))
            {
                isWorked = AssemblyConverter.ConnectContext(writeStream, service);
            }

            if (isWorked)
            {
                // idCounts is keyed by the full unsuffixed path, so repeats of the same name under
                // the same output share one counter.
                var pathKey = output + System.IO.Path.DirectorySeparatorChar + message;
                if (!idCounts.ContainsKey(pathKey))
                {
                    idCounts[pathKey] = 0;
                }

                // The post-increment uses the current count, then raises it. Example: saving a.jpg
                // twice under the same output gives suffix 0, then 1, placed after the resource
                // separator and before .jpg.
                colon = output + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(message) + MemoryDesigner.PublishResource(68158) + idCounts[pathKey]++ + System.IO.Path.GetExtension(message);
                mediaLookup[colon] = outline;
            }
            else
            {
                outline.Dispose();
            }
        }

        /// <summary>
        /// Yields the markup lines for one attachment from the media path (childOutput) and the
        /// preview path (attachmentOutput). The parameter childOutput hides the static field, which
        /// is reached as DomainSite.childOutput.
        /// </summary>
        public static IEnumerable<string> FreeBitmap(OptionsTable attachment, string childOutput, string attachmentOutput)
        {
            // A missing media path takes the preview from the LoadActivity file under one resource
            // key. Otherwise a missing preview uses the first static entry, in enumeration order,
            // whose key is a prefix of userDataHandle, and it stays null if none matches.
            if (childOutput == null || attachmentOutput == null)
            {
                if (childOutput == null)
                {
                    attachmentOutput = OutlineTable.DeleteBitmap(DomainSite.childOutput[MemoryDesigner.PublishResource(6900)]);
                }
                else
                {
                    foreach (var pair in DomainSite.childOutput)
                    {
                        if (attachment.userDataHandle.StartsWith(pair.Key))
                        {
                            attachmentOutput = OutlineTable.DeleteBitmap(pair.Value);
                            break;
                        }
                    }
                }
            }

            // Contact attachments emit dataList and three HTML-encoded fields, with the media type
            // looked up in mediaTypes or left empty.
            if (attachment is ActivatorDictionary)
            {
                var contact = attachment as ActivatorDictionary;
                yield return MemoryDesigner.PublishResource(117584);
                yield return MemoryDesigner.PublishResource(117655);
                yield return MemoryDesigner.PublishResource(117712) + contact.dataList + MemoryDesigner.PublishResource(117777);
                yield return MemoryDesigner.PublishResource(117782);
                var contactType = childOutput == null || !mediaTypes.ContainsKey(childOutput) ? "" : mediaTypes[childOutput];
                yield return MemoryDesigner.PublishResource(117853) + childOutput + string.Format(MemoryDesigner.PublishResource(117920), contactType) + Environment.NewLine;
                yield return MemoryDesigner.PublishResource(118035);
                yield return MemoryDesigner.PublishResource(118054) + System.Net.WebUtility.HtmlEncode(contact.rootAddress) + MemoryDesigner.PublishResource(118061);
                yield return MemoryDesigner.PublishResource(118054) + System.Net.WebUtility.HtmlEncode(contact.idToken) + MemoryDesigner.PublishResource(118061);
                yield return MemoryDesigner.PublishResource(118054) + System.Net.WebUtility.HtmlEncode(contact.optionsInitialized) + MemoryDesigner.PublishResource(118061);
                yield return MemoryDesigner.PublishResource(118070) + Environment.NewLine;
                yield return MemoryDesigner.PublishResource(116550) + Environment.NewLine;
                yield return MemoryDesigner.PublishResource(118079);
            }
            else if (attachment is TreeNodeList)
            {
                var node = attachment as TreeNodeList;
                // A TreeNodeList without FreeBitmap text yields no lines.
                if (node.FreeBitmap != null)
                {
                    yield return MemoryDesigner.PublishResource(118106) + childOutput + MemoryDesigner.PublishResource(117777);
                    // EndsWith with ignoreCase true and a null culture compares case-insensitively
                    // in the current culture. A thumbnail matching either suffix gets the wrapper
                    // with the preview path and a third replacement.
                    if (node.managerAvailable != null && node.managerAvailable.urlInitialized != null && (node.managerAvailable.urlInitialized.EndsWith(MemoryDesigner.PublishResource(6357), true, null) || node.managerAvailable.urlInitialized.EndsWith(MemoryDesigner.PublishResource(6464), true, null)))
                    {
                        yield return MemoryDesigner.PublishResource(118241) + Environment.NewLine;
                        yield return MemoryDesigner.PublishResource(118306) + attachmentOutput + MemoryDesigner.PublishResource(118327) + Environment.NewLine;
                        // Each Regex.Replace with count 1 changes only the first match.
                        var markup = new Regex(MemoryDesigner.PublishResource(118125)).Replace(node.FreeBitmap, MemoryDesigner.PublishResource(118156), 1);
                        markup = new Regex(MemoryDesigner.PublishResource(118181)).Replace(markup, MemoryDesigner.PublishResource(118386), 1);
                        markup = new Regex(MemoryDesigner.PublishResource(118511)).Replace(markup, MemoryDesigner.PublishResource(118522), 1);
                        yield return markup + Environment.NewLine;
                        yield return MemoryDesigner.PublishResource(116550);
                    }
                    else
                    {
                        var markup = new Regex(MemoryDesigner.PublishResource(118125)).Replace(node.FreeBitmap, MemoryDesigner.PublishResource(118156), 1);
                        markup = new Regex(MemoryDesigner.PublishResource(118181)).Replace(markup, MemoryDesigner.PublishResource(118214), 1);
                        yield return markup + Environment.NewLine;
                    }

                    yield return MemoryDesigner.PublishResource(118070) + Environment.NewLine;
                }
            }
            else
            {
                // Without a media path, the opening and closing lines are yielded as empty strings
                // rather than omitted.
                yield return childOutput != null ? MemoryDesigner.PublishResource(118106) + childOutput + MemoryDesigner.PublishResource(117777) : "";
                yield return MemoryDesigner.PublishResource(117782);
                var text = childOutput == null || !mediaTypes.ContainsKey(childOutput) ? "" : mediaTypes[childOutput];
                yield return MemoryDesigner.PublishResource(118306) + attachmentOutput + string.Format(MemoryDesigner.PublishResource(117920), text) + Environment.NewLine;
                yield return MemoryDesigner.PublishResource(118035);
                // The HTML-encoded urlInitialized line is left out when userDataHandle starts with
                // any of three resource prefixes.
                if (!(attachment.userDataHandle.StartsWith(MemoryDesigner.PublishResource(7868)) || attachment.userDataHandle.StartsWith(MemoryDesigner.PublishResource(72030)) || attachment.userDataHandle.StartsWith(MemoryDesigner.PublishResource(78401))))
                {
                    yield return MemoryDesigner.PublishResource(118054) + System.Net.WebUtility.HtmlEncode(attachment.urlInitialized) + MemoryDesigner.PublishResource(118061);
                }

                yield return childOutput != null ? MemoryDesigner.PublishResource(118070) : "";
            }
        }
    }
}
