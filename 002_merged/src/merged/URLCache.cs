/*
 * Three AppKit view controllers and one table data source fill nib-loaded views from presenter
 * data. ActionEventArgs pushes a details view model into labels, a lock icon and either a device
 * image or an initials placeholder. PluginService builds a list of actions for a drive into
 * OptionsSite, rebuilds it whenever that drive raises its change event, and hosts the pane an
 * action opens inside a container view. SolutionContext takes a drive's models of type A, keeps
 * only those that have attachments or a message, and hands them to its view.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged;

/// <summary>
/// AwakeFromNib must run before the FormatMenuItem setter, because the setter uses imageLoader and
/// lockImageDefaultWidth, which are only assigned there.
/// </summary>
[Register("BackupDetailsController")]
public sealed class ActionEventArgs : NSViewController {
	/// <summary>
	/// Holds the lock icon's width from the nib, so an encrypted header can restore it after an
	/// unencrypted one set it to 0.
	/// </summary>
	private nfloat lockImageDefaultWidth;
	/// <summary>
	/// Hands loaded bytes to SetDeviceImage.
	/// </summary>
	private DomainResolver<byte[]> imageLoader;

	public ActionEventArgs(IntPtr handle) : base(handle) {
		this.Initialize();
	}

	[Export("initWithCoder:")]
	public ActionEventArgs(NSCoder coder) : base(coder) {
		this.Initialize();
	}
	public ActionEventArgs() : base(WindowSite.FormatMenuItem(139781), NSBundle.MainBundle) {
		this.Initialize();
	}
	private void Initialize() {
	}

	public override void AwakeFromNib() {
		base.AwakeFromNib();
		this.secondDetailLine.managerAvailable += new Action<string>(ProjectSettings.ConnectLine);
		this.imageLoader = new DomainResolver<byte[]>(this, new Action<byte[]>(this.SetDeviceImage), IconStream.AddDomain(WindowSite.FormatMenuItem(136865), WindowSite.FormatMenuItem(29588)));
		this.lockImage.Image = TextFileQueue.FormatMenuItem(WindowSite.FormatMenuItem(136784), new CGSize(10, 10), null);
		// Read here, before any setter call can zero the constraint; reading it later could
		// capture 0 and leave the lock hidden for good.
		this.lockImageDefaultWidth = this.lockImageWidth.Constant;
	}

	public norbera.presenter.DetailsVM FormatMenuItem {
		set {
			this.title.StringValue = value.Header.Title;
			// The lock is hidden by collapsing its width constraint to 0 rather than by removing
			// the view, so the layout closes the gap.
			if (value.Header.Encrypted) {
				this.lockImageWidth.Constant = this.lockImageDefaultWidth;
			} else {
				this.lockImageWidth.Constant = 0;
			}
			this.firstDetailLine.StringValue = value.Header.FirstDetailLine;
			// The second line gets the string from ActivityProvider.UpdateFunction placed before
			// the header's own text.
			this.secondDetailLine.UncheckEditor(ActivityProvider.UpdateFunction(false, false, true, WindowSite.FormatMenuItem(758)) + value.Header.SecondDetailLine, false, null);
			this.imgBadge.Image = ToolbarToken.cqb[value.Badge];
			// Exactly one of the two presentations is visible: either the device image with its
			// badge, or the placeholder frame showing the header initials.
			if (value.image != null) {
				substFrame.Hidden = substText.Hidden = true;
				this.imageLoader.FormatMenuItem(value.image);
				this.imgDevice.Hidden = false;
				this.imgBadge.Hidden = false;
			} else {
				this.imgDevice.Hidden = true;
				this.imgBadge.Hidden = true;
				// In the no-image branch the loader is still called, with null.
				this.imageLoader.FormatMenuItem((Lazy<byte[]>) null);
				this.substText.Hidden = this.substFrame.Hidden = false;
				substText.StringValue = value.Header.Initials;
			}
		}
	}

	/// <summary>
	/// Builds a label that cannot be edited and has no bezel or background; it is selectable only
	/// if the caller asks.
	/// </summary>
	private NSTextField CreateLabel( CGRect frame, bool selectable = false) {
		var label = new NSTextField(frame);
		this.ConfigureLabel(label, selectable );
		return label;
	}

	private void ConfigureLabel(  NSTextField label, bool selectable = false) {
		label.Editable = false;
		label.Selectable = selectable;
		label.Bezeled = false;
		label.DrawsBackground = false;
	}

	public new ConfigStack View => (ConfigStack) base.View;

	[Outlet]
	private NSTextField firstDetailLine { get; set; }

	[Outlet]
	private NSImageView imgBadge { get; set; }

	[Outlet]
	private NSImageView imgDevice { get; set; }

	[Outlet]
	private NSImageView lockImage { get; set; }

	[Outlet]
	private NSLayoutConstraint lockImageWidth { get; set; }

	[Outlet]
	private ActivityProvider secondDetailLine { get; set; }

	[Outlet]
	private NSTextField substFrame { get; set; }

	[Outlet]
	private NSTextField substText { get; set; }

	[Outlet]
	private NSTextField title { get; set; }

	/// <summary>
	/// Disposes each outlet and sets it to null; the null checks let this run more than once.
	/// </summary>
	private void ReleaseDesignerOutlets() {
		if (this.firstDetailLine != null) {
			this.firstDetailLine.Dispose();
			this.firstDetailLine = null;
		}
		if (this.imgBadge != null) {
			this.imgBadge.Dispose();
			this.imgBadge = null;
		}
		if (this.imgDevice != null) {
			this.imgDevice.Dispose();
			this.imgDevice = null;
		}
		if (this.lockImage != null) {
			this.lockImage.Dispose();
			this.lockImage = null;
		}
		if (this.lockImageWidth != null) {
			this.lockImageWidth.Dispose();
			this.lockImageWidth = null;
		}
		if (this.secondDetailLine != null) {
			this.secondDetailLine.Dispose();
			this.secondDetailLine = null;
		}
		if (this.substFrame != null) {
			this.substFrame.Dispose();
			this.substFrame = null;
		}
		if (this.substText != null) {
			this.substText.Dispose();
			this.substText = null;
		}
		if (this.title != null) {
			this.title.Dispose();
			this.title = null;
		}
	}

	/// <summary>
	/// Runs as the imageLoader callback and wraps the received bytes in NSData for the image.
	/// </summary>
	private void SetDeviceImage(byte[] data) {
		this.imgDevice.Image = new NSImage(NSData.FromArray(data));
	}

}

[Register("PreviewTabController")]
public sealed class PluginService : NSViewController, DeviceCollection, ProjectQueue, DeploymentToken {
	  private readonly OptionsSite previewActionsSource = new OptionsSite();
	  private readonly OutlineManager previewActionsDelegate = new OutlineManager();
	  /// <summary>
	  /// Remembers the last loading state, so FormatAction only toggles the container and spinner
	  /// when the state actually changes.
	  /// </summary>
	  private bool isLoading;
	  /// <summary>
	  /// Makes callers of CheckPage take turns, so the drive swap and the row rebuild run one at a
	  /// time.
	  /// </summary>
	  private object syncRoot = new object();
	  private DriveHelper currentDrive;
	  /// <summary>
	  /// When null, CheckPage reads actions through FileConverter.SelectXmlFile instead.
	  /// </summary>
	  public ActivatorInvoker cwb;
	public PluginService(   IntPtr handle) : base(handle) {
		this.Initialize();
	}

	[Export("initWithCoder:")]
	public PluginService(    NSCoder coder) : base(coder) {
		this.Initialize();
	}
	public PluginService() : base(WindowSite.FormatMenuItem(139833), NSBundle.MainBundle ) {
		this.Initialize();
	}
	private void Initialize() {
	}

	public override void AwakeFromNib() {
		base.AwakeFromNib();
		this.tblPreviewActions.DataSource = this.previewActionsSource;
		this.tblPreviewActions.Delegate = this.previewActionsDelegate;
		// The table delegate's event empties the pane container.
		this.previewActionsDelegate.FormatMenuItem += new Action(this.ClearPreviewContainer);
	}

	private 	  void ClearPreviewContainer() {
	  foreach(var subview in this.cvContainer.Subviews){
		    subview.RemoveFromSuperview();
	  }
	}

	  /// <summary>
	  /// The pane is added to cvContainer before ResourceTree.FormatMenuItem is called with both
	  /// views and true.
	  /// </summary>
	  void DeploymentToken.ToggleDockingPane( FormStack pane, ControlTable  callback, bool  activate) {
		var paneView = pane as NSView;
		this.cvContainer.AddSubview( paneView );
		ResourceTree.FormatMenuItem(paneView, this.cvContainer, true );
	}

	   void DeploymentToken.FormatAction(bool loading, string message) {
		// UI work is moved to the main thread; a null message is replaced by a default string.
		this.InvokeOnMainThread(() => {this.lblLoad.StringValue = message ?? WindowSite.FormatMenuItem(16997);
			// Loading hides the container and starts the spinner; finishing shows the container,
			// enables the table, gives it focus and stops the spinner.
			if (this.isLoading != loading) {
				this.cvContainer.Hidden = loading;
				if (!loading) {
					this.tblPreviewActions.Enabled = true;
					this.tblPreviewActions.BecomeFirstResponder();
					this.pbLoad.StopAnimation(this);
				} else {
					this.pbLoad.StartAnimation(this);
				}
				this.isLoading = loading;
			}
		});
	}

	public void CheckPage( DriveHelper drive) {
		lock (this.syncRoot) {
			// On a drive change the handler moves from the old drive to the new one. A fresh
			// delegate can still be removed, because delegates compare equal by target and method.
			// The preview is then cleared through DriveQueue.
			if (drive != this.currentDrive) {
				var handler = new SolutionQueue(this.OnDriveChanged);
				if (this.currentDrive != null) {
					this.currentDrive.ConnectLine -= handler;
				}
				(this.currentDrive = drive).ConnectLine += handler;
				DriveQueue.FormatMenuItem(this.ResetPreview);
			}
			System.Collections.Generic.List<PaneLayout> layouts = new System.Collections.Generic.List<PaneLayout>();
			SymbolType.FormatMenuItem(drive, delegate( XmlFileType item) {
				// Capitalizes the first letter, e.g. "restore" becomes "Restore"; Named must be
				// non-empty.
				string actionName = char.ToUpper(item.descriptor.Named[0]).ToString() + item.descriptor.Named.Substring(1);
				// Items whose aaa is null produce no row.
				if (item.aaa != null) {
					string caption = actionName;
					// An exCount of -2 adds a suffix string to the caption.
					if (item.exCount == -2) {
						caption = caption + WindowSite.FormatMenuItem(139854);
					}

					var layout = new PaneLayout {
						variableHandle = caption, cwl = TextFileQueue.FormatMenuItem(NetworkService.FormatMenuItem(item.descriptor), new CGSize(24, 24))
, cwk = item.exCount > 0 ? () => {
						  foreach (var subview in this.cvContainer.Subviews) {
							    subview.RemoveFromSuperview();
						  }
						  item.aaa(WindowSite.FormatMenuItem(139875), this);
					} : ((Action) null)};
					layouts.Add(layout);
				}
			}, this.cwb ?? FileConverter.SelectXmlFile);
			// Existing rows are overwritten by index, and extra ones are appended. With 5 old rows
			// and 3 new: rows 0–2 are updated, then RemoveRange(3, 2) drops rows 3 and 4.
			for (int i = 0; i < layouts.Count; i = i + 1) {
				PaneLayout paneLayout = layouts[i];
				PaneLayout paneLayout2 = this.previewActionsSource.FormatMenuItem( i);
				if (paneLayout2 != null) {
					paneLayout2.variableHandle = paneLayout.variableHandle;
					paneLayout2.cwl = paneLayout.cwl;
					paneLayout2.cwk = paneLayout.cwk;
				} else {
					this.previewActionsSource.FormatMenuItem(paneLayout);
				}
			}
			if (this.previewActionsSource.variableHandle.Count > layouts.Count) {
				this.previewActionsSource.variableHandle.RemoveRange(layouts.Count, this.previewActionsSource.variableHandle.Count - layouts.Count);
			}
			// The table is reloaded through DriveQueue once all rows are in place.
			DriveQueue.FormatMenuItem(this.ReloadPreviewActions);
		}
	}

	/// <summary>
	/// Accepts any tag.
	/// </summary>
	public bool ConnectLine( norbera.presenter.DVMTagAttribute tag) {
		return true;
	}


	public string FormatMenuItem => WindowSite.FormatMenuItem(139808);

	public new ContextService View => (ContextService) base.View;

	[Outlet]
	private NSView cvContainer { get; set; }

	[Outlet]
	private NSTextField lblLoad { get; set; }

	[Outlet]
	private NSProgressIndicator pbLoad { get; set; }

	[Outlet]
	private NSTableView tblPreviewActions { get; set; }

	private void ReleaseDesignerOutlets() {
		if (this.cvContainer != null) {
			this.cvContainer.Dispose();
			this.cvContainer = null;
		}
		if (this.pbLoad != null) {
			this.pbLoad.Dispose();
			this.pbLoad = null;
		}
		if (this.lblLoad != null) {
			this.lblLoad.Dispose();
			this.lblLoad = null;
		}
		if (this.tblPreviewActions != null) {
			this.tblPreviewActions.Dispose();
			this.tblPreviewActions = null;
		}
	}

	/// <summary>
	/// Ignores both arguments and rebuilds the actions for the drive already held.
	/// </summary>
	private void OnDriveChanged(bool changed, norbera.presenter.DVMTagAttribute tag) {
		this.CheckPage(this.currentDrive);
	}

	private void ResetPreview() {
		this.ClearPreviewContainer();
	}

	private void ReloadPreviewActions() {
		this.tblPreviewActions.ReloadData();
	}

}

internal sealed class OptionsSite : NSTableViewDataSource {

	public readonly System.Collections.Generic.List<PaneLayout> variableHandle = new System.Collections.Generic.List<PaneLayout>();

	public void FormatMenuItem() {
		this.variableHandle.Clear();
	}

	public void FormatMenuItem(PaneLayout layout) {
		this.variableHandle.Add(layout);
	}

	/// <summary>
	/// Returns null for a row at or past the end, which CheckPage takes as the cue to append.
	/// </summary>
	public PaneLayout FormatMenuItem( nint row) {
		return row < (nint) this.variableHandle.Count ? this.variableHandle[(int) row] : null;
	}

	public override nint GetRowCount(NSTableView tableView) {
		return (nint) this.variableHandle.Count;
	}

}

public sealed class SolutionContext<A> : NSViewController, ToolboxProvider, DeviceCollection, ProjectQueue where A : norbera.presenter.DataViewModel, ReferenceConverter {

	private DeploymentToken deploymentToken;
	public SolutionContext( IntPtr handle) : base(handle)
	{
		this.Initialize();
	}
	[Export("initWithCoder:")]
	public SolutionContext(NSCoder coder) : base(coder)
	{
		this.Initialize();
	}
	public SolutionContext() : base(WindowSite.FormatMenuItem(140063), NSBundle.MainBundle)
	{
		this.Initialize();
	}
	private void Initialize() {
	}

	public new BitmapFactory View => (BitmapFactory) base.View;

	/// <summary>
	/// Always invokes the callback on the main thread with null.
	/// </summary>
	public void IncreaseServer(bool flag, ControlTable callback) {
		this.InvokeOnMainThread(() => {callback.Invoke(null);});
	}

	public DeploymentToken nativeShowOverride {
		set => this.deploymentToken = value;
		get => this.deploymentToken;
	}

	/// <summary>
	/// The view is fetched on the main thread, then the drive's attributes are copied into it
	/// before the models are gathered.
	/// </summary>
	public void CheckPage( DriveHelper drive) {
		BitmapFactory treeView = null;
		this.InvokeOnMainThread(delegate() {
			treeView = this.View;
		});
		treeView.cws.attr = drive.attributes;
		// The first delegate asks the drive for the tag that StreamAttribute maps typeof(A) to,
		// and the second casts each model to A. The third clears selected and returns true only
		// when the model has at least one attachment or a non-empty message.
		System.Collections.Generic.IEnumerable<A> dataModels = PcitureHelper.FormatMenuItem<A, norbera.presenter.DataViewModel>(() => drive.SelectXmlFile(StreamAttribute.FormatMenuItem(typeof(A)))
			, delegate( norbera.presenter.DataViewModel dvm) {
				return dvm as A;
			}
				, dvm => {
					A a1 = dvm as A;
					a1.selected = false;
					return (a1.Attachments != null && a1.Attachments.Count > 0) || (a1.Message != null && a1.Message.Length > 0);
				}
					);
		treeView.SplitImage( dataModels );
	}

	/// <summary>
	/// True only for the tag that StreamAttribute gives for A.
	/// </summary>
	public bool ConnectLine( norbera.presenter.DVMTagAttribute dvma) {
		return dvma == StreamAttribute.FormatMenuItem( typeof(A));
	}

	public string FormatMenuItem => WindowSite.FormatMenuItem(140028);

}
