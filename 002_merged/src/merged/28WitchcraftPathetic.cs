/*
 * Declares the contracts around DialogCollection, which extends TemplateDictionary with directory
 * settings, a write-only cancellation token, two events, item counts and a final message string.
 * DialogEventArgs carries the same DirectoryFactory flag set that BuildSymbol and IncreaseRegistry
 * take. DialogTable supplies a clipboard, messaging, a platform object and SQLite access.
 * DialogStream and the DialogSite delegate are small helper contracts.
 */
using System;
using System.Data;
using TemplateDictionary = norbera.services.TemplateDictionary;

namespace merged
{
    public interface DialogCollection : TemplateDictionary
    {
        bool UnregisterOutline { get; }
        System.Threading.CancellationToken ExitStore { set; }
        event System.Action<SolutionTree> messageEnabled;

        /// <summary>
        /// BuildSymbol and IncreaseRegistry take the same item sequence and flags; only BuildSymbol
        /// returns strings.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> BuildSymbol(System.Collections.Generic.IEnumerable<norbera.presenter.DataViewModel> p0, DirectoryFactory p1);
        void IncreaseRegistry(System.Collections.Generic.IEnumerable<norbera.presenter.DataViewModel> p0, DirectoryFactory p1);
        string extractDirectory { get; set; }
        /// <summary>
        /// Write-only, unlike extractDirectory, which can also be read back.
        /// </summary>
        string extractSourceDirectory { set; }
        EmulatorTree options { get; set; }
        int SelectMemory { get; }
        string DisableComponent { get; }
        string TestConnection { get; }
        string FinalExtractionMessage { get; }

        event ContextType rootWrapper;

        /// <summary>
        /// Counts are split into normal and deleted items, for both extracted and selected items,
        /// plus one total; nothing here enforces any sum between them.
        /// </summary>
        int normalExtractedCount { get; }
        int deletedExtractedCount { get; }
        int normalTotalSelectedCount { get; }
        int deletedTotalSelectedCount { get; }
        int totalAvailableCount { get; }
        AssistantLoader ExitBitmap(CommandType p0);
    }

    public interface DialogEventArgs
    {
        DirectoryFactory sourceAttributes { get; set; }
    }

    /// <summary>
    /// The parameter defaults to null, so callers may invoke the delegate with no argument.
    /// </summary>
    public delegate void DialogSite(ToolboxTable staged = null);

    public interface DialogStream
    {
        string PublishResource();
        string IncreaseFile();
    }

    public interface DialogTable
    {
        FunctionList clipboard { get; }
        OptionsInvoker messageView { get; }
        TextFileToken platform { get; }
        /// <summary>
        /// SQLite access is passed in as functions: one opens a database from a string and returns
        /// an IDbConnection, and the other creates one from a string.
        /// </summary>
        Func<string, IDbConnection> openSqliteDatabase { get; }
        Action<string> createSqliteDatabase { get; }
    }

}
