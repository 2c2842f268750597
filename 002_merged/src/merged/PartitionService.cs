/*
 * Represents one backup entry whose content lives either in memory, when bsz is set, or in a file
 * at optionsID that may be encrypted. The static CopyAddin overloads and GenerateTemplate build
 * entries from raw bytes, a disk file, manifest records, a parsed property tree or a ServerEditor.
 * Size and date are kept in the inherited property store through get_CopyAddin and set_CopyAddin.
 * For encrypted files, CopyAddin(object) must verify the key and store it in bsy before dfk or dfj
 * run; otherwise they read the file as stored. dfk returns a readable stream, while dfj writes the
 * content to a destination path.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

using norbera.presenter.Data;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class PartitionService : EmulatorStream
    {
        public string activeQuery;      // Query to locate source file(s)
        public ServerEditor bsx;

        /// <summary>
        /// Separate from the inherited field of the same name. The ServerEditor factory stores the
        /// user identifier here, while the constructor, GenerateTemplate and ToString use
        /// base.lineAvailable.
        /// </summary>
        public string lineAvailable;
        /// <summary>
        /// Assigned only by CopyAddin(object), after the key passes verification. dfk and dfj
        /// decrypt only when this is non-null.
        /// </summary>
        public object bsy; // Key object which will be used for decryption
        /// <summary>
        /// A non-null value marks the entry as memory-based: dfk and dfj then read from it, and
        /// GetSourcePath throws.
        /// </summary>
        public ToolboxSet bsz; // Backup file or directory

        public bool bta; // Completeness flag
        private byte[] btb; // Cached icon data

        public string lockList;
        public string optionsID; // Full Path to source file/folder

        public PartitionService()
        {
        }

        /// <summary>
        /// Shared by the manifest and property-tree factories. Non-null data makes the entry
        /// memory-based. FileDate and FileSize are written through the property store, not through
        /// fields.
        /// </summary>
        private PartitionService(string sourceFile, DateTime date, long size, byte[] data, bool isComplete, byte[] icon, byte[] itunesMobileInstallationData, int isEncrypted, string targetPath, string targetFileDomain, string uniqueFullPath)
        {
            base.bss = sourceFile;
            FileDate = date;
            base.lineAvailable = targetPath;
            base.bst = itunesMobileInstallationData;
            base.bsu = isEncrypted;
            FileSize = size;

            if (data != null)
                bsz = new NodeResolver(data);

            bta = isComplete;
            btb = icon;
            lockList = targetFileDomain;
            optionsID = uniqueFullPath;
        }

        /// <summary>
        /// Memory-based entry over the given bytes. The size is stored as data.Length and the date
        /// as the current local time.
        /// </summary>
        public static PartitionService CopyAddin(byte[] data)
        {
            PartitionService netFileInfo = new PartitionService();
            netFileInfo.bsv = new ActivityLayout(new Dictionary<string, object> {
                {SelectionScope.CopyAddin(58457), data.Length},
                {SelectionScope.CopyAddin(58509), DateTime.Now}
            });
            netFileInfo.bss = SelectionScope.CopyAddin(38229);
            netFileInfo.bsz = new NodeResolver(data);

            return netFileInfo;
        }

        /// <summary>
        /// File-based entry that keeps only the path, plus the size and last access time read now.
        /// FileInfo.Length throws FileNotFoundException if the file is missing.
        /// </summary>
        public static PartitionService CopyAddin(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);

            PartitionService netFileInfo = new PartitionService();
            netFileInfo.bsv = new ActivityLayout(new Dictionary<string, object>
            {
                {SelectionScope.CopyAddin(58457), fileInfo.Length},
                {SelectionScope.CopyAddin(58509), fileInfo.LastAccessTime }
            });
            netFileInfo.optionsID = fileName;
            netFileInfo.bss = SelectionScope.CopyAddin(38229);
            return netFileInfo;
        }

        public static PartitionService GenerateTemplate(string uniqueFullPath)
        {
            // Parses the file at the path into a property tree and passes it to the private
            // overload, which may unwrap a nested tree.
            PartitionService backupFile = CopyAddin (PcitureEventArgs.CopyAddin (uniqueFullPath), uniqueFullPath);
            return backupFile;
        }

        /// <summary>
        /// Returns null when ActivityOptions.dch has no metadata for the entry's adl value, so
        /// callers must skip such entries. lastComplete is only ever raised and keeps the largest
        /// nextCancel seen: a running value of 5 and a metadata value of 9 leave 9.
        /// </summary>
        public static PartitionService CopyAddin(string sourcePath, PackageContext manifestEntry, ref int lastComplete)
        {
            // Try to check we support such kind of files (keep in mind if instance is encrypted)
            ActivityOptions.SymbolScope fileMetadata = ActivityOptions.dch (manifestEntry.adl);
            if (fileMetadata == null) return null;

            // Calculate last modified time
            lastComplete = Math.Max(lastComplete, fileMetadata.nextCancel);

            // Resolves the real on-disk location, which may sit inside nested two-character
            // folders.
            string backupFilePath = CopyAddin(sourcePath, manifestEntry.activeQuery);

            // Built without data, so the entry is file-based and reads from backupFilePath.
            PartitionService backupFile = new PartitionService(manifestEntry.lockList, QueueStack.CopyAddin( Convert.ToUInt32(fileMetadata.lineAvailable)),
                fileMetadata.optionsID, null,
                false, null, fileMetadata.adn,
                fileMetadata.logDisposed, manifestEntry.lineAvailable,
                null, backupFilePath);

            return backupFile;
        }

        /// <summary>
        /// Returns false only when the entry is encrypted (bsu above zero, bst non-empty), a
        /// password is given and OrderImage rejects it. In every other case it returns true without
        /// storing anything, so a null password leaves bsy unset and later reads use the file as
        /// stored. The password must be a ControlResolver, or the cast throws.
        /// </summary>
        public bool CopyAddin(object password)
        {
            // Save key and check that password is correct
            if (base.bsu > 0 && base.bst != null && base.bst.Length > 0 && password != null)
            {
                if (ServerDictionary.OrderImage (base.bsu, base.bst, (ControlResolver) password))
                {
                    bsy = password;
                    return true;
                }

                return false;
            }

            // If we here, probably everything is ok
            return true;
        }

        /// <summary>
        /// Walks down folders named by successive two-character slices of fileName and records each
        /// level where the file exists. Each slice starts at the current relative path's length, so
        /// for "abcdef" the first probe is folder "ab" and the next is "cd" inside it. Descent
        /// stops when the name is too short or the slice does not match exactly one folder.
        /// </summary>
        public static string CopyAddin(string sourcePath, string fileName)
        {
            string combinedBackupFilePath = string.Empty;
            var fileParts = new List<string>();

            while (true)
            {
                if (File.Exists(Path.Combine(sourcePath, combinedBackupFilePath, fileName)))
                {
                    fileParts.Add(combinedBackupFilePath);
                }

                if (fileName.Length > combinedBackupFilePath.Length + 2)
                {
                    string combinedBackupFolderPath = Path.Combine(sourcePath, combinedBackupFilePath);
                    string folderName = fileName.Substring(combinedBackupFilePath.Length, 2);

                    // Throws DirectoryNotFoundException when the folder being searched does not
                    // exist, which includes a missing sourcePath.
                    string[] containingDirectories = Directory.GetDirectories(combinedBackupFolderPath, folderName);
                    if (containingDirectories.Length == 1)
                        combinedBackupFilePath = Path.Combine(combinedBackupFilePath, folderName);
                    else
                        break;
                }
                else
                    break;
            }

            // With no hit, the plain path is returned even though nothing exists there, so the
            // failure appears only when the file is opened.
            if (fileParts.Count == 0)
                return Path.Combine(sourcePath, fileName);

            // In case of repeating files, take one that is bigger in size
            if (fileParts.Count > 1)
            {
                // Starting at -1 lets even an empty file win. Because the comparison is strict,
                // equal sizes keep the earlier, shallower hit.
                long biggestFile = -1;

                foreach (string part in fileParts)
                {
                    var fi = new FileInfo(Path.Combine(sourcePath, part, fileName));
                    if (fi.Length > biggestFile)
                    {
                        biggestFile = fi.Length;
                        combinedBackupFilePath = part;
                    }
                }
            }
            else
                combinedBackupFilePath = fileParts[0];

            return Path.Combine(sourcePath, combinedBackupFilePath, fileName);
        }

        /// <summary>
        /// Maps the manifest attributes into the constructor: btx becomes the target path, bue the
        /// date, buh the size, bty the icon, btz the installation data and bui the encryption flag.
        /// The path joins sourcePath with the name that EmulatorStream.CopyAddin builds from btx
        /// and lineAvailable.
        /// </summary>
        public static PartitionService CopyAddin(string sourcePath, ReferenceOptions manifestAttributes)
        {
            // Create file path for the source
            string file = string.Format(SelectionScope.CopyAddin(92730), sourcePath, Path.DirectorySeparatorChar, EmulatorStream.CopyAddin(manifestAttributes.btx, manifestAttributes.lineAvailable));

            return new PartitionService(manifestAttributes.lineAvailable, QueueStack.CopyAddin(manifestAttributes.bue),
                manifestAttributes.buh, null,
                false, manifestAttributes.bty, manifestAttributes.btz,
                manifestAttributes.bui, manifestAttributes.btx,
                null, file);
        }
        /// <summary>
        /// Memory-based entry whose content comes from a StubInfo over the editor. The property
        /// store is built from the dictionary when one is given, and otherwise from the editor,
        /// user identifier and platform.
        /// </summary>
        public static PartitionService CopyAddin(ServerEditor ways, string userIdentifier, string platform, Dictionary<string, string> data = null)
        {
            PartitionService backupFile = new PartitionService
            {
                bsx = ways,
                lineAvailable = userIdentifier,
                bss = platform,
                bsv = data == null
                    ? new TextFileConverter(ways, userIdentifier, platform)
                    : new TextFileConverter(data)
            };

            // The inherited lineAvailable gets a fixed value for one special identifier, and
            // otherwise a fixed prefix joined to the identifier. The cast is needed because the
            // derived field of the same name hides the inherited one.
            if (userIdentifier == SelectionScope.CopyAddin(97241))
                ((EmulatorStream)backupFile).lineAvailable = SelectionScope.CopyAddin(49244);
            else
                ((EmulatorStream)backupFile).lineAvailable = SelectionScope.CopyAddin(97268) + userIdentifier;

            backupFile.bsz = new StubInfo(ways, userIdentifier, platform);

            return backupFile;

        }
        /// <summary>
        /// Accepts only a tree whose root node type equals the expected constant; any other tree
        /// throws MenuToken.
        /// </summary>
        private static PartitionService CopyAddin(PcitureEventArgs source, string uniqueFullPath)
        {
            if (source.activeNode != SelectionScope.CopyAddin(97289))
                throw new MenuToken(SelectionScope.CopyAddin(97298));

            var dic = (Dictionary<string, PcitureEventArgs>)source.btc;

            // When this key is present, its bytes hold another tree. A true flag under the second
            // key rejects it with ComponentHelper; otherwise DirectoryConverter.dfm decodes the
            // bytes and this method runs again on the result.
            if (dic.ContainsKey(SelectionScope.CopyAddin(58559)))
            {
                var keyedArchiveRootObject = (byte[])dic[SelectionScope.CopyAddin(58559)].btc;

                bool rejectArchive = false;
                if (dic.ContainsKey(SelectionScope.CopyAddin(41380)))
                {
                    rejectArchive = (bool)dic[SelectionScope.CopyAddin(41380)].btc;
                }
                if(rejectArchive)
                {
                    throw new ComponentHelper(SelectionScope.CopyAddin(97379));
                }

                return CopyAddin(DirectoryConverter.dfm(keyedArchiveRootObject), uniqueFullPath);
            }

            byte[] icon = null;
            // Only the target file domain is required; a missing one throws MenuToken. The other
            // keys default to no icon, a constant unique id, not complete and no domain name.
            if (dic.ContainsKey(SelectionScope.CopyAddin(41348)))
            {
                icon = (byte[])dic[SelectionScope.CopyAddin(41348)].btc;
            }

            string targetFileDomain;
            if (dic.ContainsKey(SelectionScope.CopyAddin(97414)))
            {
                targetFileDomain = (string)dic[SelectionScope.CopyAddin(97414)].btc;
            }
            else throw new MenuToken(SelectionScope.CopyAddin(97423));

            string uniqueFileId;
            if (dic.ContainsKey(SelectionScope.CopyAddin(97476)))
            {
                uniqueFileId = (string)dic[SelectionScope.CopyAddin(97476)].btc;
            }
            else uniqueFileId = SelectionScope.CopyAddin(97214);

            bool isComplete = false;
            if (dic.ContainsKey(SelectionScope.CopyAddin(97489)))
            {
                isComplete = (bool)dic[SelectionScope.CopyAddin(97489)].btc;
            }

            string extraValue = null;
            if (dic.ContainsKey(SelectionScope.CopyAddin(96973)))
            {
                extraValue = (string)dic[SelectionScope.CopyAddin(96973)].btc;
            }

            string domainName = null;
            if (dic.ContainsKey(SelectionScope.CopyAddin(97506)))
            {
                domainName = (string)dic[SelectionScope.CopyAddin(97506)].btc;
            }
            // The icon bytes go in as the data argument, so an entry with an icon is memory-based
            // with the icon length as its size. Without an icon the entry is file-based with size
            // 0. The date is always DateTime.MinValue.
            return new PartitionService(targetFileDomain, DateTime.MinValue, icon != null ? icon.Length : 0, icon, isComplete, null, null, 0, uniqueFileId, domainName, uniqueFullPath);
        }

        /// <summary>
        /// Kept in the inherited property store under the date key. The getter unboxes, so a stored
        /// value of another type throws InvalidCastException.
        /// </summary>
        public DateTime FileDate
        {
            get { return (DateTime) get_CopyAddin (SelectionScope.CopyAddin(58509)); }
            set { set_CopyAddin (SelectionScope.CopyAddin(58509), value); }
        }

        /// <summary>
        /// Kept in the same store under the size key. The getter unboxes to long, so the stored
        /// value must be a boxed long, not an int.
        /// </summary>
        public long FileSize
        {
            get { return (long) get_CopyAddin (SelectionScope.CopyAddin(58457)); }
            set { set_CopyAddin (SelectionScope.CopyAddin(58457), value); }
        }

        // Current backup name located at filesystem (perhaps -1,-2 and other appended prefixes/postfixes)
        public string GenerateTemplate()
        {
            // Builds the expected id from the file name by dropping the last extension and then
            // everything from the last '['. For "abc[2].x" the steps give "abc[2]" and then "abc".
            // A mismatch with get_GenerateTemplate throws MenuToken.
            string fileName = new FileInfo(optionsID).Name;

            // Strip any extensions
            int pos = fileName.LastIndexOf('.');
            if (pos > -1)
                fileName = fileName.Substring(0, pos);

            // Strip any bracketed postfixes
            pos = fileName.LastIndexOf('[');
            if (pos > -1)
                fileName = fileName.Substring(0, pos);

            string uniqueFileId = get_GenerateTemplate();

            if (uniqueFileId != fileName)
                throw new MenuToken(string.Format(SelectionScope.CopyAddin(97535), uniqueFileId, fileName, base.lineAvailable + SelectionScope.CopyAddin(7560) + base.bss));

            return uniqueFileId;

        }

        private bool IsMemoryBased()
        {
            return bsz != null;
        }

        /// <summary>
        /// Returns a new stream that the caller must dispose. A memory-based entry returns the
        /// stream from bsz, and a missing file throws DiskInvoker.
        /// </summary>
        public Stream dfk()
        {
            if (IsMemoryBased())
                return bsz.CopyAddin();

            // Else we open a file

            Stream fileStream;

            string fullPath = GetSourcePath();

            FileInfo fi = new FileInfo(fullPath);
            if (!fi.Exists)
                throw new DiskInvoker(SelectionScope.CopyAddin(40090) + Path.GetFileName(fullPath) + SelectionScope.CopyAddin(97638));

            // If files are encrypted
            if (base.bsu > 0 && base.bst != null && base.bst.Length > 0 && bsy != null)
            {
                // The whole decrypted file is copied into the stream from XmlFileService.dnk and
                // then rewound, so callers read from the start. Disposing the CryptoStream also
                // closes the file opened by File.OpenRead.
                using (CryptoStream cs = new CryptoStream(File.OpenRead(fullPath), ServerDictionary.dgk(base.bsu, base.bst, (ControlResolver) bsy), CryptoStreamMode.Read))
                {
                    fileStream = XmlFileService.dnk(null);
                    cs.CopyTo(fileStream);
                    fileStream.Seek(0, SeekOrigin.Begin);
                }
            }
            else
            {
                // Opened read-only with FileShare.Read, so other readers may open the file at the
                // same time but writers are refused.
                fileStream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }

            return fileStream;

        }
        /// <summary>
        /// Static wrapper that simply calls dfk on the given entry.
        /// </summary>
        public static Stream CopyAddin(PartitionService netFileInfo)
        {
            return netFileInfo.dfk();
        }

        /// <summary>
        /// Writes the content to destinationPath. A memory-based entry is copied as is, with no
        /// timestamp restoration. A file-based one is decrypted through OrderImage, using the
        /// stored size, when a key is set, and is otherwise copied with overwrite.
        /// </summary>
        public void dfj(string destinationPath)
        {
            if (IsMemoryBased())
            {
                Stream source = bsz.CopyAddin();
                DatabaseContext.CopyAddin(source, destinationPath);
            }
            else
            {
                string pn = GetSourcePath();

                FileInfo fi = new FileInfo(pn);
                if (!fi.Exists)
                    throw new DiskInvoker(SelectionScope.CopyAddin(40090) + Path.GetFileName(pn) + SelectionScope.CopyAddin(97638));

                if (base.bsu > 0 && base.bst != null && base.bst.Length > 0 && bsy != null)
                    ServerDictionary.OrderImage(pn, (long)get_CopyAddin(SelectionScope.CopyAddin(58457)), base.bsu, base.bst, (ControlResolver) bsy, destinationPath);
                else
                    fi.CopyTo(destinationPath, true);

                FileInfo test = new FileInfo(destinationPath);
                // Restore time stamps
                try
                {
                    // Applies the stored date to the creation, access and write times. Any
                    // failure, including a stored value of the wrong type, is swallowed so the
                    // extraction still completes.
                    DateTime toolboxId = (DateTime)get_CopyAddin (SelectionScope.CopyAddin(58509));
                    File.SetCreationTimeUtc(destinationPath, toolboxId);
                    File.SetLastAccessTimeUtc(destinationPath, toolboxId);
                    File.SetLastWriteTimeUtc(destinationPath, toolboxId);
                }
                catch
                {
                }

                // Runs whatever the outcome of the timestamp step, leaving the written file
                // writable.
                test.IsReadOnly = false;

            }
        }

        /// <summary>
        /// Valid only for file-based entries. It replaces every occurrence of one fixed substring
        /// of optionsID with another, and otherwise returns optionsID unchanged.
        /// </summary>
        private string GetSourcePath()
        {
            if (IsMemoryBased())
            {
                throw new MenuToken(SelectionScope.CopyAddin(97723));
            }

            return optionsID.IndexOf(SelectionScope.CopyAddin(40914)) > -1 ? optionsID.Replace(SelectionScope.CopyAddin(40914), SelectionScope.CopyAddin(97792)) : optionsID;
        }

        /// <summary>
        /// Reports the size as the stream length only for memory-based entries, and a fixed text
        /// otherwise. Getting that length calls bsz.CopyAddin. bss appears twice.
        /// </summary>
        public override string ToString()
        {
            return SelectionScope.CopyAddin(97807) + bss +
                SelectionScope.CopyAddin(97854) + bss +
                SelectionScope.CopyAddin(97889) + (IsMemoryBased() ? PluginConverter.CopyAddin(bsz.CopyAddin().Length) : SelectionScope.CopyAddin(97928)) +
                SelectionScope.CopyAddin(97949) + bta +
                SelectionScope.CopyAddin(97974) + base.lineAvailable +
                SelectionScope.CopyAddin(97995) + lockList;
        }
    }
}
