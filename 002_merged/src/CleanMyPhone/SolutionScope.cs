/*
 * Drives a progress window with a message and window title, two detail lines, an icon, a progress
 * bar, one action button and a strip of named steps drawn with Core Animation layers. Callers use
 * the properties directly or through the StoreSet members, and the setters hand their UI work to
 * IconStream.ResolveTextFile as callbacks. ListCondition shows the window and resets the progress
 * state, so it comes before a run's updates. The button and the window's closing call back through
 * _cancelled and _closed, and the AttachBitmap and PrintDatabase flags decide which callback runs
 * and what the button shows.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using System.Drawing;
using CoreGraphics;
using CoreAnimation;
using System.Runtime.CompilerServices;
using merged;
using MenuScope = merged.MenuScope;
using QueueAttribute = norbera.services.QueueAttribute;

namespace CleanMyPhone
{
	[Register("ProgressNotificationController")]
	public sealed class SolutionScope : NSWindowController, StoreSet
	{
		// Private members
		private nfloat _remainingHeight = 0;
		/// <summary>
		/// Step labels for the strip. With fewer than two, the strip is collapsed instead of drawn.
		/// </summary>
		string[] _orSteps;
		/// <summary>
		/// Index of the current step, starting at -1. Any value at or past the last index draws
		/// every step as finished.
		/// </summary>
		int _zn = -1;
		string _currentFileName;
		bool _currentCanCancel;
		bool _lastCorrect;
		Action _cancelled;
		Action _closed;
		// End of private members

		// User defined methods
		public SolutionScope(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SolutionScope(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Passes the window nib name obtained from MenuScope.ResolveTextFile to the base
		/// controller.
		/// </summary>
		public SolutionScope() : base(MenuScope.ResolveTextFile(113572))
		{
		}

		/// <summary>
		/// Replaces the step labels and rebuilds the strip at once.
		/// </summary>
		public string[] ResolveTextFile {
			set {
				this._orSteps = value;
				LoadProject();
			}
		}

		public int SplitCommand {
			set {
				this._zn = value;
				LoadProject();
			}
		}

		/// <summary>
		/// Splits the frame into equal columns, one per step, each with a label, connector halves
		/// and a dot. For example, 4 steps in a 400-wide frame gives 100 per column. With
		/// currentStep 2, steps 0 and 1 are finished, 2 is current and 3 is disabled.
		/// </summary>
		public CALayer LoadProject(string[] steps, int currentStep, CGRect frame)
		{
			var container = new CALayer();
			container.Frame = frame;
			var width = frame.Width / steps.Length;
			for (int i = 0; i < steps.Length; i++)
			{
				var row = new CALayer
				{
					Frame = new CGRect(i * width, 0, width, frame.Height)
				};

				var isCurrent = currentStep == i;
				// While AttachBitmap is true, every step draws as finished whatever the index.
				var isFinished = currentStep > i || this.AttachBitmap;

				var enabledForegroundColor = BitmapOptions.JoinCommand(48, 180, 180, 255);
				var finishedForegroudColor = BitmapOptions.JoinCommand(128, 180, 180, 255);
				var disabledForegroundColor = BitmapOptions.JoinCommand(174, 174, 174, 255);

				var textLayer = new CATextLayer
				{
					String = steps[i],
					AlignmentMode = CATextLayer.AlignmentCenter,
					ForegroundColor = isFinished ? finishedForegroudColor : isCurrent ? enabledForegroundColor : disabledForegroundColor,
					Frame = new CGRect(0, 0, row.Frame.Width, row.Frame.Height - 2),
					FontSize = 12
				};
				row.AddSublayer(textLayer);

				// The left half uses the finished colour once this step is reached, so the line
				// leading into the current step is lit.
				if (i > 0) // Previous line
				{
					var layer = new CALayer
					{
						Frame = new CGRect(0, frame.Height / 2 - 6, width / 2, 2),
						BackgroundColor = isCurrent || isFinished ? finishedForegroudColor : disabledForegroundColor
					};
					row.AddSublayer(layer);
				}
				// The right half is lit only when this step is finished, so the line leaving the
				// current step stays grey.
				if (i < steps.Length - 1) // Next line
				{
					var layer = new CALayer
					{
						Frame = new CGRect(width / 2, frame.Height / 2 - 6, width / 2, 2),
						BackgroundColor = isFinished ? finishedForegroudColor : disabledForegroundColor
					};
					row.AddSublayer(layer);
				}

				// Circle
				var circle = new CALayer
				{
					CornerRadius = 4,
					Frame = new CGRect(width / 2 - 4, frame.Height / 2 - 9, 8, 8),
					BackgroundColor = isFinished ? finishedForegroudColor : isCurrent ? enabledForegroundColor : disabledForegroundColor
				};
				row.AddSublayer(circle);

				container.AddSublayer(row);
			}
			return container;
		}

		/// <summary>
		/// Collapses or restores the strip by moving its height between the constraint and the
		/// window frame. The early return stops a repeated hide from overwriting the saved height
		/// with 0.
		/// </summary>
		void LoadProject(bool hidden)
		{
			if (hidden == statesView.Hidden)
			{
				return;
			}

			// First throws if statesView has no height constraint.
			var constraint = statesView.Constraints.First(x => x.FirstAttribute == NSLayoutAttribute.Height);
			statesView.Hidden = hidden;
			if (hidden)
			{
				// The height is saved before the constraint is zeroed, so a later show can give
				// the window back the same amount.
				this._remainingHeight = constraint.Constant;
				Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y, Window.Frame.Width, Window.Frame.Height - this._remainingHeight), true);
				constraint.Constant = 0;

				return;
			}

			Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y, Window.Frame.Width, Window.Frame.Height + this._remainingHeight), true);
			constraint.Constant = this._remainingHeight;
		}

		/// <summary>
		/// Rebuilds the strip from _orSteps and _zn. The strip is shown before statesView.Frame is
		/// read for the new layer.
		/// </summary>
		void LoadProject()
		{
			IconStream.ResolveTextFile(() =>
			{
				if (_orSteps == null || _orSteps.Length < 2)
				{
					LoadProject(true);
					statesView.Layer = new CALayer();
					statesView.Layer.SetNeedsDisplay();
				}
				else
				{
					LoadProject(false);
					statesView.Layer = LoadProject(_orSteps, _zn, statesView.Frame);
					statesView.Layer.SetNeedsDisplay();
				}
			});
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The strip must be layer-backed for the layer replacement in LoadProject to draw.
			statesView.WantsLayer = true;
			button.Activated += LoadProject;
		}

		/// <summary>
		/// Button click: when cancelling is allowed, it runs the cancel callback and closes the
		/// window; otherwise it runs the closed callbacks.
		/// </summary>
		void LoadProject(object sender, EventArgs e)
		{
			if (AttachBitmap)
			{
				_cancelled?.Invoke();
				Window.Close();
			}
			else
			{
				_closed();
			}
		}

		public new NSWindow Window => base.Window;

		/// <summary>
		/// The order matters here. _orSteps and _zn are set without a redraw, and the AttachBitmap
		/// setter after them refreshes both the button and the strip. With no steps, the strip
		/// collapses.
		/// </summary>
		public void ListCondition()
		{
			IconStream.ResolveTextFile(() =>
			{
				ShowWindow(this);
				piProgress.StartAnimation(this);
				this.CheckRegistry = 0;
				FormatView = FormToken.nextLine;
				piProgress.MinValue = 0;
				piProgress.MaxValue = 1;

				_cancelled = null;
				_closed = null;
				piProgress.Indeterminate = false;
				_orSteps = new string[0];
				_zn = 0;
				AttachBitmap = false;
				EditProject = MenuScope.ResolveTextFile(109563);
				// Each call adds another WillClose handler.
				Window.WillClose += ListCondition;
			});
		}

		/// <summary>
		/// When the window closes, a cancel callback takes priority. The closed callbacks run only
		/// if PrintDatabase is set.
		/// </summary>
		void ListCondition(object sender, EventArgs e)
		{
			if (this._cancelled != null)
			{
				this._cancelled();
			}
			else if (this._closed != null)
			{
				if (PrintDatabase)
				{
					this._closed();
				}
			}
		}

		/// <summary>
		/// Re-evaluates the button through IconStream whenever a value it depends on changes.
		/// </summary>
		void DisableFunction()
		{
			IconStream.ResolveTextFile(ExtractDirectory);
		}

		public string EditProject {
			get {
				return this._currentFileName;
			}
			set {
				this._currentFileName = value;
				DisableFunction();
			}
		}

		/// <summary>
		/// Setting this refreshes the button and also redraws the strip, because it changes the
		/// step colours.
		/// </summary>
		public bool AttachBitmap {
			get {
				return this._currentCanCancel;
			}
			set {
				this._currentCanCancel = value;
				DisableFunction();
				LoadProject();
			}
		}

		public bool PrintDatabase {
			get {
				return _lastCorrect;
			}
			set {
				_lastCorrect = value;
				DisableFunction();
			}
		}

		/// <summary>
		/// PrintDatabase wins over AttachBitmap. It shows a fixed title from MenuScope, while
		/// AttachBitmap alone uses EditProject as the title.
		/// </summary>
		void ExtractDirectory()
		{
			if (PrintDatabase)
			{
				button.Hidden = false;
				button.Title = MenuScope.ResolveTextFile(109541);
			}
			else if (AttachBitmap)
			{
				button.Hidden = false;
				button.Title = EditProject;
			}
			else
			{
				button.Hidden = true;
			}
		}

		/// <summary>
		/// The bar's range is 0 to 1, as set in ListCondition, so 0.5 shows half.
		/// </summary>
		public float CheckRegistry {
			set {
				IconStream.ResolveTextFile(() => piProgress.DoubleValue = value);
			}
		}

		public bool UncheckPlugin {
			set {
				IconStream.ResolveTextFile(() =>
				{
					if (value)
					{
						piProgress.Indeterminate = true;
					}
					else
					{
						piProgress.Indeterminate = false;
					}
				});
			}
		}

		public string UncheckSelection {
			set {
				IconStream.ResolveTextFile(() =>
				{
					lblMessage.StringValue = value;
					Window.Title = value;
				});
			}
		}

		public void CheckMenu(string message, string detail = "")
		{
			IconStream.ResolveTextFile(() =>
			{
				lblDetail.StringValue = message;
				// A null detail clears the second line instead of leaving old text.
				lblExtraDetail.StringValue = detail ?? "";
			});
		}

		public FormToken FormatView {
			set {
				// The image name is worked out on the calling side. FormToken.nextLine maps to a
				// MenuScope string, and every other value maps through FormTokenIcon.
				var imageName = value == FormToken.nextLine ? MenuScope.ResolveTextFile(113537) : FormTokenIcon.CheckRegistry(value);
				IconStream.ResolveTextFile(() => imgIcon.Image = NSBundle.MainBundle.ImageForResource(imageName));
			}
		}

		/// <summary>
		/// Synchronized add and remove keep concurrent subscriptions to _closed from losing each
		/// other.
		/// </summary>
		public event Action CheckOutline {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_closed += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_closed -= value;
			}
		}

		/// <summary>
		/// Replaces any cancel callback rather than adding to it.
		/// </summary>
		public void DeleteLine (Action cancelled)
		{
			this._cancelled = cancelled;
		}

		public void ViewEditor()
		{
			IconStream.ResolveTextFile(Close);
		}

		// StoreSet: the sheet as the main window hands it out, under its callers' names.
		event Action StoreSet.rootAddress {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_cancelled += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_cancelled -= value;
			}
		}

		string StoreSet.UpdateFunction { set { EditProject = value; } }
		string StoreSet.CloseEditor { set { UncheckSelection = value; } }
		bool StoreSet.CloseConfig { set { UncheckPlugin = value; } }
		bool StoreSet.SearchToolbar { set { AttachBitmap = value; } }
		bool StoreSet.SelectFile { set { PrintDatabase = value; } }
		float StoreSet.JoinSelection { set { CheckRegistry = value; } }
		/// <summary>
		/// The cast assumes the two enums share their underlying values.
		/// </summary>
		QueueAttribute StoreSet.JoinWindow { set { FormatView = (FormToken)value; } }
		string[] StoreSet.AttachClient { set { ResolveTextFile = value; } }
		int StoreSet.CloneToolbox { set { SplitCommand = value; } }
		void StoreSet.UncheckSelection(string title, string details) { CheckMenu(title, details); }
		/// <summary>
		/// Adds to the closed callbacks, unlike DeleteLine, which replaces the cancel callback.
		/// </summary>
		void StoreSet.ReplacePartition(Action closed) { CheckOutline += closed; }
		void StoreSet.OpenPlugin() { ViewEditor(); }
		// End of user defined methods.

		[Outlet]
		NSButton button { get; set; }

		[Outlet]
		NSImageView imgIcon { get; set; }

		[Outlet]
		NSTextField lblDetail { get; set; }

		[Outlet]
		NSTextField lblExtraDetail { get; set; }

		[Outlet]
		NSTextField lblMessage { get; set; }

		[Outlet]
		NSProgressIndicator piProgress { get; set; }

		[Outlet]
		NSView statesView { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a repeated call skips those already
		/// released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (statesView != null)
			{
				statesView.Dispose();
				statesView = null;
			}

			if (button != null)
			{
				button.Dispose();
				button = null;
			}

			if (imgIcon != null)
			{
				imgIcon.Dispose();
				imgIcon = null;
			}

			if (lblDetail != null)
			{
				lblDetail.Dispose();
				lblDetail = null;
			}

			if (lblExtraDetail != null)
			{
				lblExtraDetail.Dispose();
				lblExtraDetail = null;
			}

			if (lblMessage != null)
			{
				lblMessage.Dispose();
				lblMessage = null;
			}

			if (piProgress != null)
			{
				piProgress.Dispose();
				piProgress = null;
			}
		}
	}
}
