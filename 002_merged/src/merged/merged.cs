/*
 * Declares contracts only: interfaces, delegates and enums with no method bodies, so behavior
 * comes from whatever implements or invokes them. Several interfaces expose set-only properties,
 * so callers can push values in but cannot read them back through the interface. Two enums share
 * member names but number them differently, which matters when converting between them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TemplateDictionary = norbera.services.TemplateDictionary;
using RegistryFactory = norbera.services.RegistryFactory;
using SymbolToken = norbera.services.SymbolToken;

namespace merged
{
	public interface TemplateSettings {
	    void SearchToolbar(IEnumerable<DeploymentLoader> e);
	    void CloseEditor (IEnumerable<DeploymentLoader> server);

	    bool UncheckSelection {
	        set;
	    }
	    void JoinWindow();
	}
	public interface TextFile {
	    void DeleteBitmap(BitmapConverter handle);
	    void AddDomain(BitmapConverter result);
	    void UncheckEditor();
	    RegistryFactory SelectedItemChanging {
	        set;
	    }
	    BitmapConverter LoadActivity { get; set;  }
	    bool UncheckQueue {
	        set;
	    }
	}

	public delegate void TextFileAttribute(IEnumerable<norbera.presenter.BackupItemVM> want, ControlInfo namesAndGetData);
	/// <summary>
	/// Because file is an out parameter, every handler must assign it before returning, whether it
	/// returns true or false.
	/// </summary>
	public delegate bool TextFileInfo(ActionDictionary info, norbera.presenter.DVMTagAttribute dataType, out string file);

	/// <summary>
	/// Values run sequentially from 0 to 5, so a cast to ToolbarLayout does not map by name:
	/// TextFileList.idHandle is 3, which as ToolbarLayout is userDataHandle | childOutput.
	/// </summary>
	public enum TextFileList {
	    urlInitialized
	    , userDataHandle
	    , childOutput
	    , idHandle
	    , managerAvailable
	    , outputEnabled
	}
	public interface TextFileToken
	{
	    TextFileFactory  threadHandler { get; }
	
	    EditorInvoker  QuoteBookmark { get; }
	
	    SymbolToken  symbolicHandling { get; }
	
	    GroupManager  positionAttachmentExecutor { get; }
	}
	/// <summary>
	/// Each named member is one bit; urlInitialized is 0, meaning no bits set, and rootAddress
	/// combines all five bits into 31.
	/// </summary>
	[Flags]
	enum ToolbarLayout
	{
	    urlInitialized = 0,
	    userDataHandle = 1,
	    childOutput = 1 << 1,
	    idHandle = 1 << 2,
	    managerAvailable = 1 << 3,
	    outputEnabled = 1 << 4,
	    rootAddress = userDataHandle | childOutput | idHandle | managerAvailable | outputEnabled
	}
	public enum ToolboxStack
	{
	    urlInitialized,
	    userDataHandle,
	}
	public interface TreeNodeLayout
	{
	    void SearchTextFile(string result);
	    void LoadEditor(string gradientOverlaySize);
	    /// <summary>
	    /// With both overloads, an int argument resolves to this float version, since int converts
	    /// implicitly to float but not to string.
	    /// </summary>
	    void LoadEditor(float matchedComponent);
	    void Close ();
	    bool parentAddress { get; }
	    Action<BitmapLoader>  action { set; }
	}
	public enum TreeNodeToken
	{
	    urlInitialized,
	    userDataHandle,
	    childOutput,
	    idHandle,
	}
	public delegate bool VectorHelper(string name, string licenseCode);

	public interface VectorType<A>
	{
	    void UnregisterOutline(IList<A> query);
	    Action  DoExtract { set; }
	}

	public enum XmlFile
	{
	    urlInitialized,
	    userDataHandle,
	}
	public interface XmlFileEditor
	{
	    event FunctionAttribute  userDataHandle;
	    event FunctionAttribute  childOutput;
	    void CloseEditor(EditorSettings configId, string handle, string group, string s, string port, bool i, Action successCallback);
	    void UncheckSelection(double connectionId);
	    void JoinWindow(bool seconds);
	    void ReplacePartition(bool contentPadding);
	    void OpenPlugin ();
	    void GenerateComponent();
	}
	public interface XmlFileSet : TemplateDictionary
	{
	    /// <summary>
	    /// The CancellationToken passes the caller's cancellation request through to the
	    /// implementation.
	    /// </summary>
	    void PublishDisk (CommandType attribute, CancellationToken jsonRootElement);
	}
}
