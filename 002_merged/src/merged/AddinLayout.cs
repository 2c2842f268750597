/*
 * Apart from four methods and one event, every member is a get-only property that returns a view
 * typed by an interface, so the implementation picks the concrete views and callers cannot replace
 * them.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace merged
{
    /// <summary>
    /// Exposes every view as an interface, so callers need no concrete view classes. The views are
    /// those the other version's layout (norbera.services.PluginOptions) names, whose view
    /// controllers the program holds.
    /// </summary>
    public interface AddinLayout
    {
        /// <summary>
        /// This method and BuildDisk each take a single Action callback.
        /// </summary>
        void ToggleRegistry(Action p0);
        void BuildDisk(Action p0);
        /// <summary>
        /// Raised through the DirectoryLoader delegate type.
        /// </summary>
        event DirectoryLoader RemoveDomain;
        BuilderDesigner uiFactory { get; }
        RegistryScope threadHandler { get; }
        void EditMenuItem();
        void RemoveSelection();
        TemplateSerializer mainView { get; }
        DockingPaneList appView { get; }
        norbera.services.ReferenceStack nagView { get; }
        BookmarkList message { get; }
        DatabaseLoader messageSheetView { get; }
        FunctionOptions pathRenameView { get; }
        /// <summary>
        /// Both this array and staticDataViews hold BookmarkSite views; each element is also a
        /// LineProvider and accepts an EmulatorSet and a CancellationToken in RemoveDomain.
        /// </summary>
        BookmarkSite[] dataViews { get; }
        BookmarkSite[] staticDataViews { get; }
        AddinOptions recoverRestrictionsPinView { get; }
        ResourceManager enableECGView { get; }
        XmlFileEditor usbBackupView { get; }
        BuilderEditor usbPasswordView { get; }
        SymbolScope backupPermissionsView { get; }
        LineInfo plistEditorView { get; }
        ServerTable preferencesView { get; }
        norbera.services.SelectionResolver aboutView { get; }
        BitmapToken viewLicenseView { get; }
        ConfigTable contactSupportView { get; }
        DriveDictionary backupExistsView { get; }
        MemoryProvider selectBackupVMView { get; }
        CommandSite deviceBackupPasswordView { get; }
        norbera.services.ServerSerializer platform { get; }
    }
}
