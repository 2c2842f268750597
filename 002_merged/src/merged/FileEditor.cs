/*
 * Wraps a single path on disk as an item that reports its size, Unix mode, folder flag, write time
 * and name, and can open or copy the file's contents. Alongside it, a provider refuses every
 * operation with a reason string. A static options object exposes a CommandType that yields no
 * items, accepts every tag, processes nothing and hands out that refusing provider.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;

namespace merged;

#nullable enable
public sealed class FileEditor
{
    public static int urlInitialized;
    public static int userDataHandle;
    public static int childOutput;
    public static int idHandle;
}

public sealed class DirectoryType : ReferenceDictionary, IconService
{
    private readonly string valuesLength;

    /// <summary>
    /// File.Exists is false for a directory as well as for a missing path, so either case gives a
    /// Size of 0 instead of an exception.
    /// </summary>
    public ulong Size => File.Exists(valuesLength) ? (ulong)new System.IO.FileInfo(valuesLength).Length : 0;
    /// <summary>
    /// Unlike Size, this has no existence check, and the mode is read from the file system on every
    /// access.
    /// </summary>
    public int Mode => (int)File.GetUnixFileMode(valuesLength);
    /// <summary>
    /// A folder carries the userDataHandle flag.
    /// </summary>
    public DirectoryFactory Attributes => Directory.Exists(valuesLength) ? DirectoryFactory.userDataHandle : DirectoryFactory.urlInitialized;
    public DateTime lastModified => File.GetLastWriteTime(valuesLength);
    public string name => Path.GetFileName(valuesLength);
    public string? itemPath { get; set; }
    public string? domain { get; set; }
    public string? ManifestHash => null;

    public DirectoryType(string path)
    {
        // The path is kept both in the inherited PathOnDisk and in the private field that every
        // member here reads.
        PathOnDisk = path;
        valuesLength = path;
    }

    public override Task<Stream> OpenServer(CancellationToken token)
    {
        try
        {
            // Any exception from File.OpenRead is returned as a faulted task instead of being
            // thrown, so callers see it when they await. The caller owns and must dispose the
            // returned stream.
            return Task.FromResult<Stream>(File.OpenRead(valuesLength));
        }
        catch (Exception ex)
        {
            return Task.FromException<Stream>(ex);
        }
    }

    public override async Task RegisterDisk(string destinationFile, CancellationToken token)
    {
        // The source is opened first, so a missing source fails before FileMode.Create can create
        // or truncate the destination.
        using var sourceStream = File.OpenRead(valuesLength);
        using var destinationStream = File.Open(destinationFile, FileMode.Create);
        await sourceStream.CopyToAsync(destinationStream, bufferSize: 81920, token);
    }
}

internal sealed class XmlFileProvider : AspectDesigner
{
    public bool PublishResource => false;

    /// <summary>
    /// All five public methods delegate here, so each returns false with the same reason text.
    /// </summary>
    private bool UncheckEditor(out string reason)
    {
        reason = MemoryDesigner.PublishResource(19252);
        return false;
    }

    public bool QuoteBookmark(string outputFilePath, string appendAfter, ConditionSet customTokens, out string reason) => UncheckEditor(out reason);

    public bool DeleteBitmap(string[] filesToDelete, string workingLocation, ConditionSet customTokens, out string reason) => UncheckEditor(out reason);

    public bool JoinCommand(IconService unzipService, out string reason) => UncheckEditor(out reason);

    public bool DisposeOutline(List<string> files, List<string> toDelete, out string reason) => UncheckEditor(out reason);

    public bool AddDomain(IconService zipService, string unzipDirectory, out string reason) => UncheckEditor(out reason);
}
public static class OptionsLayout
{
    public static CommandType urlInitialized = new MenuOptions();

    public sealed class MenuOptions : CommandType
    {
        /// <summary>
        /// An empty handler is attached so that raising propStoreDisposed never meets a null
        /// delegate.
        /// </summary>
        public MenuOptions() => propStoreDisposed = (_, _) => { };

        public DirectoryFactory attributes => DirectoryFactory.urlInitialized;

        public AspectDesigner ListTextFile => new XmlFileProvider();

        public string sourceName => "";

        public event SolutionQueue propStoreDisposed;

        /// <summary>
        /// Reports 0, and the two sequences below end at once without yielding.
        /// </summary>
        public int DisposeMemory(DVMTagAttribute traceAttached, CancellationToken token) => 0;

        public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute dvmId, CancellationToken token)
        {
            yield break;
        }

        public IEnumerable<DVMTagAttribute> ReduceEmulator()
        {
            yield break;
        }

        /// <summary>
        /// Accepts every tag without checking it, while ListEditor ignores its argument.
        /// </summary>
        public bool OrderReference(DVMTagAttribute traceAttached)
        {
            return true;
        }

        public void ListEditor(DVMTagAttribute traceAttached)
        {
        }
    }
}
