using AppKit; using BreakpadClientSharp; using CoreGraphics; using Foundation; using norbera.presenter; using norbera.services; using Newtonsoft.Json; using System; using System.Collections.Generic; using System.Collections.Specialized; using System.ComponentModel; using System.Data; using System.Diagnostics; using System.Dynamic; using System.IO; using System.IO.Compression; using System.Linq; using System.Net.Http; using System.Net.Http.Headers; using System.Reflection; using System.Runtime.InteropServices; using System.Security.Authentication; using System.Security.Cryptography.X509Certificates; using System.Text; using System.Threading; using System.Threading.Tasks; using System.Web; using IconService = merged.IconService; namespace norbera.services {
using merged;
	public interface TemplateCollection {
        bool canModify {
            get;
        }
        /// <summary>
        /// Each member reports success as a bool and the result through an out string. The longer
        /// JoinSelection and CloseConfig overloads only add a trailing pair of bools.
        /// </summary>
        bool JoinSelection(string p0, out string p1);
        bool JoinSelection(string p0, out string p1, bool p2, bool p3);
        bool CloseConfig(System.Collections.Generic.IEnumerable<string> p0, System.Collections.Generic.IEnumerable<string> p1, out string p2);
        bool CloseConfig(System.Collections.Generic.IEnumerable<string> p0, System.Collections.Generic.IEnumerable<string> p1, out string p2, bool p3, bool p4);
        bool CloneToolbox(string p0, string p1, merged.DialogType p2, out string p3);
        bool UpdateFunction(string[] p0, string p1, merged.DialogType p2, out string p3);
        bool SelectFile(string p0, string p1, out string p2);
    }
	public interface ProjectFactory {
        string emailSupport {
            get;
        }
        string appLongName {
            get;
        }
        merged.ContextList appIcon {
            get;
        }
        DialogTable injectedUI {
            get;
        }
    }
	/// <summary>
	/// Most members take a string first and end in an optional bool and string. Omitting them
	/// passes false and null.
	/// </summary>

	public interface ServerSerializer : DeploymentStream {
        void FreeBitmap();
        System.ValueTuple<BuilderQueue, string> AttachClient();
        bool CloneToolbox(System.ComponentModel.Win32Exception p0);
        MenuItemLoader nativeIO {
            get;
        }
        merged.TextFileEventArgs[] systemFonts {
            get;
        }
        ResourceOptions image_processing {
            get;
        }
        merged.OutlineList resources {
            get;
        }
        string UpdateFunction {
            get;
        }
        bool JoinSelection {
            get;
        }
        bool CloseConfig {
            get;
        }
        bool SelectFile {
            get;
        }
        bool SearchToolbar {
            get;
        }
    }

	public interface PluginOptions {
        void DeployProcess(System.Action p0);
        void DeleteBuilder(System.Action p0);
        /// <summary>
        /// These two accessors form the managerAvailable event of type DeviceEditor. SpecialName
        /// marks them as accessors rather than ordinary methods.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        void add_managerAvailable(DeviceEditor p0);
        [System.Runtime.CompilerServices.SpecialName]
        void remove_managerAvailable(DeviceEditor p0);
        merged.BuilderDesigner uiFactory {
            get;
        }
        TextFileFactory threadHandler {
            get;
        }
        void BuildActivator();
        void RebuildPath();
        TemplateSerializer mainView {
            get;
        }
        merged.DockingPaneList appView {
            get;
        }
        ReferenceStack nagView {
            get;
        }
        merged.BookmarkList message {
            get;
        }
        DatabaseLoader messageSheetView {
            get;
        }
        merged.FunctionOptions pathRenameView {
            get;
        }
        /// <summary>
        /// dataViews and staticDataViews share one element type, held in two separate arrays.
        /// </summary>
        merged.XmlFileSet[] dataViews {
            get;
        }
        merged.XmlFileSet[] staticDataViews {
            get;
        }
        merged.AddinOptions recoverRestrictionsPinView {
            get;
        }
        merged.XmlFileEditor usbBackupView {
            get;
        }
        merged.BuilderEditor usbPasswordView {
            get;
        }
        merged.SymbolScope backupPermissionsView {
            get;
        }
        merged.LineInfo plistEditorView {
            get;
        }
        merged.ServerTable preferencesView {
            get;
        }
        SelectionResolver aboutView {
            get;
        }
        merged.BitmapToken viewLicenseView {
            get;
        }
        merged.ConfigTable contactSupportView {
            get;
        }
        DriveDictionary backupExistsView {
            get;
        }
        merged.MemoryProvider selectBackupVMView {
            get;
        }
        merged.CommandSite deviceBackupPasswordView {
            get;
        }
        norbera.services.ServerSerializer platform {
            get;
        }
    }
}
