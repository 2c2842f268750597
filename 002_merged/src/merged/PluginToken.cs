/*
 * Represents one stored entry whose bytes come either from a content holder in efp or from a file
 * on disk at activeColor, in the latter case optionally run through a crypto transform built from
 * efg, eff and efn. Static factories build instances from raw bytes, a local file, a parsed
 * dictionary read from a path, or one of two entry records. The stream-returning BuildDisk caches
 * its decrypted output in a temp file behind a per-instance lock. The path-taking BuildDisk writes
 * to a target file under a limiter shared by all instances, then copies the timestamps.
 */
namespace merged;

public sealed class PluginToken : DirectoryProvider {
    public string lockCollection;
    public string userDataList;
    public object efn;
    /// <summary>
    /// Expected byte length, used to trim decrypted output that runs a little past it.
    /// </summary>
    public long efo;
    /// <summary>
    /// When non-null the entry reads from this holder and never touches the path; HasContent checks
    /// only this field.
    /// </summary>
    public WindowScope efp;
    public bool efq;
    public byte[] efr;
    public string cancelHandle;
    public string activeColor;
    /// <summary>
    /// Temp file holding the decrypted bytes, created once and reused by later calls while it still
    /// exists.
    /// </summary>
    private System.IO.FileInfo decryptedFile;
    private System.Threading.SemaphoreSlim decryptLock = new System.Threading.SemaphoreSlim(1, 1);

    internal PluginToken() {
    }

    /// <summary>
    /// The timestamp parameters are not in field order: lastWriteUtc goes to efi, creationUtc to
    /// efj and lastAccessUtc to efk. A null content leaves efp null, so reads fall back to the
    /// path.
    /// </summary>
    private PluginToken(string name, System.DateTime lastWriteUtc, System.DateTime lastAccessUtc, System.DateTime creationUtc, long size, byte[] content, bool flag, byte[] extraData, byte[] cipherKey, int cipherId, int cipherOption, string group, string note, string path) {
        base.lockCollection = name;
        efi = lastWriteUtc;
        efj = creationUtc;
        efk = lastAccessUtc;
        base.userDataList = group;
        eff = cipherKey;
        efg = cipherId;
        efh = cipherOption;
        efo = size;
        if (content != null) {
            efp = new SolutionManager(content);
        }

        efq = flag;
        efr = extraData;
        cancelHandle = note;
        activeColor = path;
    }

    /// <summary>
    /// Shared by every instance, so at most 32 target-path copies run at once across the process.
    /// </summary>
    private static readonly System.Threading.SemaphoreSlim CopyLimiter = new System.Threading.SemaphoreSlim(32, 32);

    public async System.Threading.Tasks.Task<System.IO.Stream> BuildDisk(System.Threading.CancellationToken cancellationToken) {
        if (HasContent()) {
            return await efp.ToggleRegistry().ConfigureAwait(false);
        }

        string path = GetSourcePath();
        if (!new System.IO.FileInfo(path).Exists) {
            throw new LineConverter(PartitionFactory.ToggleRegistry(77024) + System.IO.Path.GetFileName(path) + PartitionFactory.ToggleRegistry(173507));
        }

        // With no positive efg, no key bytes or no efn, the file is returned as is, opened
        // read-only with FileShare.Read.
        if (efg <= 0 || eff == null || eff.Length == 0 || efn == null) {
            return new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
        }

        System.IO.FileStream source = System.IO.File.OpenRead(path);
        System.Security.Cryptography.ICryptoTransform transform = ClientCollection.fpn(efg, eff, (ConfigEditor)efn);
        using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(source, transform, System.Security.Cryptography.CryptoStreamMode.Read)) {
            // Callers that arrive together wait here, so only the first writes the temp file and
            // the rest find it already existing.
            await decryptLock.WaitAsync().ConfigureAwait(false);
            try {
                if (decryptedFile == null || !decryptedFile.Exists) {
                    string tempPath;
                    AddinEventArgs<ViewLayout>.ToggleRegistry.BuildDisk(out tempPath);
                    decryptedFile = new System.IO.FileInfo(tempPath);
                    using (System.IO.FileStream target = decryptedFile.OpenWrite()) {
                        await cryptoStream.CopyToAsync(target, 81920, cancellationToken).ConfigureAwait(false);
                        // Trims block padding: with efo 1000 and 1008 bytes written, 8 ≤ 16, so
                        // the file is cut to 1000; at 1040 written it is left alone. A shorter
                        // output also passes the test and is set to efo.
                        if (target.Position - efo <= 16) {
                            target.SetLength(efo);
                        }
                    }
                }
            } finally {
                decryptLock.Release();
            }

            // Each call opens a new read stream on the cached file, which the caller must dispose.
            return decryptedFile.OpenRead();
        }
    }

    public async System.Threading.Tasks.Task BuildDisk(string targetPath, System.Threading.CancellationToken cancellationToken) {
        if (HasContent()) {
            System.IO.Stream content = await efp.ToggleRegistry().ConfigureAwait(false);
            await CopyLimiter.WaitAsync();
            try {
                using (System.IO.FileStream target = System.IO.File.OpenWrite(targetPath)) {
                    await content.CopyToAsync(target, 81920, cancellationToken).ConfigureAwait(false);
                }
            } finally {
                CopyLimiter.Release();
            }

            return;
        }

        string sourcePath = GetSourcePath();
        System.IO.FileInfo sourceFile = new System.IO.FileInfo(sourcePath);
        if (!sourceFile.Exists) {
            throw new LineConverter(PartitionFactory.ToggleRegistry(77024) + System.IO.Path.GetFileName(sourcePath) + PartitionFactory.ToggleRegistry(173507));
        }

        await CopyLimiter.WaitAsync();
        try {
            using (System.IO.FileStream input = sourceFile.OpenRead()) {
                // FileMode.Create truncates any existing target before the copy.
                using (System.IO.FileStream output = System.IO.File.Open(targetPath, System.IO.FileMode.Create)) {
                    if (efg <= 0 || eff == null || eff.Length == 0 || efn == null) {
                        await input.CopyToAsync(output, 81920, cancellationToken).ConfigureAwait(false);
                    } else {
                        System.Security.Cryptography.ICryptoTransform transform = ClientCollection.fpn(efg, eff, (ConfigEditor)efn);
                        using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(input, transform, System.Security.Cryptography.CryptoStreamMode.Read)) {
                            await cryptoStream.CopyToAsync(output, 81920, cancellationToken).ConfigureAwait(false);
                        }

                        // Same padding trim as the stream path: an excess of at most 16 bytes is
                        // cut back to efo.
                        if (output.Position - efo <= 16) {
                            output.SetLength(efo);
                        }
                    }
                }
            }
        } finally {
            CopyLimiter.Release();
        }

        System.IO.FileInfo targetFile = new System.IO.FileInfo(targetPath);
        // Timestamp errors are ignored, so the copy still succeeds and the file is still made
        // writable below.
        try {
            System.IO.File.SetCreationTimeUtc(targetPath, efj);
            System.IO.File.SetLastAccessTimeUtc(targetPath, efk);
            System.IO.File.SetLastWriteTimeUtc(targetPath, efi);
        } catch {
        }

        targetFile.IsReadOnly = false;
    }

    /// <summary>
    /// Takes the file name of activeColor and strips the last extension, then everything from the
    /// last '[' on. For example, "Foo[2].bin" becomes "Foo[2]" and then "Foo". The result must
    /// equal base.BuildDisk, or an exception naming both values plus group and name is thrown.
    /// </summary>
    public override string ToggleRegistry() {
        string name = new System.IO.FileInfo(activeColor).Name;
        int dot = name.LastIndexOf('.');
        if (dot > -1) {
            name = name.Substring(0, dot);
        }

        int bracket = name.LastIndexOf('[');
        if (bracket > -1) {
            name = name.Substring(0, bracket);
        }

        string expected = base.BuildDisk;
        if (expected != name) {
            throw new WindowInfo(string.Format(PartitionFactory.ToggleRegistry(172850), expected, name, base.userDataList + PartitionFactory.ToggleRegistry(21288) + base.lockCollection));
        }

        return expected;
    }

    /// <summary>
    /// Builds an in-memory entry: the size is the array length and all three timestamps are local
    /// time, not UTC as in the file factory.
    /// </summary>
    internal static PluginToken BuildDisk(byte[] data) {
        var token = new PluginToken() {
            efo = data.Length
        };
        token.efi = System.DateTime.Now;
        token.efj = System.DateTime.Now;
        token.efk = System.DateTime.Now;
        ((DirectoryProvider)token).lockCollection = PartitionFactory.ToggleRegistry(7960);
        token.efp = new SolutionManager(data);
        return token;
    }

    /// <summary>
    /// Copies size and UTC timestamps from the file at creation. efp wraps the same path, so reads
    /// use that holder rather than GetSourcePath.
    /// </summary>
    internal static PluginToken BuildDisk(string path) {
        System.IO.FileInfo file = new System.IO.FileInfo(path);
        var token = new PluginToken();
        token.efo = file.Length;
        token.efi = file.LastWriteTimeUtc;
        token.efk = file.LastAccessTimeUtc;
        token.efj = file.CreationTimeUtc;
        token.activeColor = path;
        ((DirectoryProvider)token).lockCollection = PartitionFactory.ToggleRegistry(7960);
        token.efp = new StoreContext(path);
        return token;
    }

    /// <summary>
    /// Any parse failure is rethrown as ImageManager with the original exception as inner, so
    /// callers see one exception type.
    /// </summary>
    internal static PluginToken RemoveDomain(string path) {
        object parsed = null;
        try {
            parsed = NodeAttribute.ToggleRegistry(path);
        } catch (System.Exception ex) {
            throw new ImageManager(PartitionFactory.ToggleRegistry(172953), ex);
        }

        return BuildDisk(parsed, path);
    }

    internal static PluginToken BuildDisk(string root, ClientResolver entry, string path, ref int maxVersion) {
        // maxVersion holds a running maximum across calls, letting a caller loop over entries and
        // learn the highest value seen.
        maxVersion = System.Math.Max(maxVersion, entry.previousMessage);
        return new PluginToken(entry.cancelHandle, AssemblyResolver.ToggleRegistry(entry.addressHeader), AssemblyResolver.ToggleRegistry(entry.nextWrapper), AssemblyResolver.ToggleRegistry(entry.ego), (long)entry.activeColor, null, false, null, entry.egr, entry.nextLog, entry.addressLength, entry.userDataList, null, path);
    }

    internal static PluginToken BuildDisk(string root, ToolbarDesigner entry) {
        // The target path is root, the platform separator and a name derived from the entry,
        // joined by a format string.
        string path = string.Format(PartitionFactory.ToggleRegistry(38120), new object[] {
            root,
            System.IO.Path.DirectorySeparatorChar,
            RegistryManager.fmu(entry.eju, entry.userDataList, null)
        });
        return new PluginToken(entry.userDataList, FormToken.ToggleRegistry(entry.ekc), FormToken.ToggleRegistry(entry.ekb), FormToken.ToggleRegistry(entry.activeColor), entry.eke, null, false, entry.ejv, entry.ejw, entry.ekf, entry.ToggleRegistry, entry.eju, null, path);
    }

    /// <summary>
    /// Only dictionaries are accepted. A nested byte value is parsed again and handled recursively
    /// unless the accompanying boolean is true, which throws.
    /// </summary>
    private static PluginToken BuildDisk(object parsed, string path) {
        if (!(parsed is System.Collections.Generic.IDictionary<string, object>)) {
            throw new WindowInfo(PartitionFactory.ToggleRegistry(172994));
        }

        System.Collections.Generic.Dictionary<string, object> values = (System.Collections.Generic.Dictionary<string, object>) parsed;
        bool encrypted;
        if (values.ContainsKey(PartitionFactory.ToggleRegistry(75487))) {
            byte[] nested = (byte[]) values[PartitionFactory.ToggleRegistry(75487)];
            encrypted = false;
            if (values.ContainsKey(PartitionFactory.ToggleRegistry(173075))) {
                encrypted = (bool) values[PartitionFactory.ToggleRegistry(173075)];
            }

            if (encrypted) {
                throw new SelectionEventArgs(PartitionFactory.ToggleRegistry(173098));
            }

            return BuildDisk(NodeAttribute.ToggleRegistry(nested, 0), path);
        }

        byte[] content = null;
        if (values.ContainsKey(PartitionFactory.ToggleRegistry(75408))) {
            content = (byte[]) values[PartitionFactory.ToggleRegistry(75408)];
        }

        string name;
        // The name key is required; missing it throws, while the group falls back to a default.
        if (values.ContainsKey(PartitionFactory.ToggleRegistry(173133))) {
            name = (string) values[PartitionFactory.ToggleRegistry(173133)];
        } else {
            throw new WindowInfo(PartitionFactory.ToggleRegistry(173142));
        }

        string group;
        if (values.ContainsKey(PartitionFactory.ToggleRegistry(76776))) {
            group = (string) values[PartitionFactory.ToggleRegistry(76776)];
        } else {
            group = PartitionFactory.ToggleRegistry(76738);
        }

        bool flag = false;
        if (values.ContainsKey(PartitionFactory.ToggleRegistry(173195))) {
            flag = (bool) values[PartitionFactory.ToggleRegistry(173195)];
        }

        if (values.ContainsKey(PartitionFactory.ToggleRegistry(173212))) {
            _ = (string) values[PartitionFactory.ToggleRegistry(173212)];
        }

        string note = null;
        if (values.ContainsKey(PartitionFactory.ToggleRegistry(173227))) {
            note = (string) values[PartitionFactory.ToggleRegistry(173227)];
        }

        // Timestamps are MinValue and no crypto fields are set, so reads of this entry either use
        // the content or copy the file unchanged.
        int size = content == null ? 0 : content.Length;
        return new PluginToken(name, System.DateTime.MinValue, System.DateTime.MinValue, System.DateTime.MinValue, size, content, flag, null, null, 0, 0, group, note, path);
    }

    private bool HasContent() {
        return efp != null;
    }

    /// <summary>
    /// Only valid for path-backed entries; calling it when efp is set throws.
    /// </summary>
    private string GetSourcePath() {
        if (HasContent()) {
            throw new WindowInfo(PartitionFactory.ToggleRegistry(173256));
        }

        // Every occurrence of one marker substring in the stored path is replaced before the file
        // is opened.
        if (activeColor.IndexOf(PartitionFactory.ToggleRegistry(173325)) > -1) {
            return activeColor.Replace(PartitionFactory.ToggleRegistry(173325), PartitionFactory.ToggleRegistry(63666));
        }

        return activeColor;
    }

    /// <summary>
    /// Builds a diagnostic string from name, flag, group and note.
    /// </summary>
    public override string ToString() {
        return PartitionFactory.ToggleRegistry(173340) + base.lockCollection + PartitionFactory.ToggleRegistry(173387) + base.lockCollection + PartitionFactory.ToggleRegistry(173422) + efq + PartitionFactory.ToggleRegistry(173447) + base.userDataList + PartitionFactory.ToggleRegistry(173468) + cancelHandle;
    }
}
