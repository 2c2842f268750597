using System;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace merged
{
    /// <summary>
    /// Exposes every view as an interface, so callers need no concrete view classes.
    /// </summary>
    public interface AddinLayout
    {
        /// <summary>
        /// Both methods take a callback Action instead of returning a result.
        /// </summary>
        void ToggleRegistry(Action p0);
        void BuildDisk(Action p0);
        event DirectoryLoader RemoveDomain;
        ResourceTree uiFactory { get; }
        ProjectInvoker threadHandler { get; }
        void EditMenuItem();
        void RemoveSelection();
        TemplateSerializer mainView { get; }
        ProjectQueue appView { get; }
        CommandSite nagView { get; }
        OutlineManager message { get; }
        DatabaseTable messageSheetView { get; }
        StoreService pathRenameView { get; }
        /// <summary>
        /// dataViews and staticDataViews are separate arrays of the same interface type.
        /// </summary>
        BookmarkSite[] dataViews { get; }
        BookmarkSite[] staticDataViews { get; }
        ResourceManager recoverRestrictionsPinView { get; }
        ResourceManager enableECGView { get; }
        PaneSerializer usbBackupView { get; }
        BuilderEditor usbPasswordView { get; }
        SolutionContext backupPermissionsView { get; }
        SelectionTable plistEditorView { get; }
        FormResolver preferencesView { get; }
        ControlHelper aboutView { get; }
        ControlSite viewLicenseView { get; }
        DomainSet contactSupportView { get; }
        DomainEventArgs backupExistsView { get; }
        OutlineInvoker selectBackupVMView { get; }
        BookmarkType deviceBackupPasswordView { get; }
        MenuItemService platform { get; }
    }
}
