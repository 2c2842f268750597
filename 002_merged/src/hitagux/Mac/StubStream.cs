/*
 * An AppKit table cell view that displays one tree node. Assigning LoadActivity copies the node's
 * name, icon and checked state into the label, image view and checkbox outlets. Clicking the
 * checkbox runs the NodeChecked: action, which passes the new checked value to the node's
 * UpdateChildren and then calls TestBuilder on Tree with that node. Tree and LoadActivity must
 * both be set before a click.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using merged;

namespace hitagux.Mac
{
	/// <summary>
	/// View representing a single node of the file tree.
	/// </summary>
	[Register ("FileTreeNodeView")]
	public sealed class StubStream : NSTableCellView
	{
		#region Construction/Desruction

		public StubStream (IntPtr handle)
			: base (handle)
		{
			Initialize ();
		}

		/// <summary>
		/// Exported as initWithCoder: so the view can be created when it is loaded from a nib or
		/// storyboard.
		/// </summary>
		[Export ("initWithCoder:")]
		public StubStream (NSCoder coder)
			: base (coder)
		{
			Initialize ();
		}

		public StubStream ()
		{
			Initialize ();
		}

		void Initialize ()
		{
			
		}

		#endregion
		#region Fields (5)

		NSTextField urlInitialized;
		NSImageView userDataHandle;
		NSButton childOutput;
		BookmarkDictionary idHandle;
		OutlineContext managerAvailable;

		#endregion


		#region Properties (7)

		[Outlet]
		NSTextField lblName {
			get => this.urlInitialized;
			set => this.urlInitialized = value;
		}

		[Outlet]
		NSImageView pbxIcon {
			get => this.userDataHandle;
			set => this.userDataHandle = value;
		}

		[Outlet]
		NSButton chboxSelected {
			get => this.childOutput;
			set => this.childOutput = value;
		}

		public BookmarkDictionary Tree { get => this.idHandle;
									 set => this.idHandle = value; }

		/// <summary>
		/// The setter writes straight into the outlets, so they must already be connected when a
		/// node is assigned.
		/// </summary>
		public OutlineContext LoadActivity { get => this.managerAvailable;
												 set {
													 this.managerAvailable = value;

													 lblName.StringValue = (string)this.managerAvailable.Name;
													 pbxIcon.Image = this.managerAvailable.Icon;
													 chboxSelected.State = this.managerAvailable.Checked;
												 }
											   }
		/// <summary>
		/// Write-only; enables or disables all three controls together.
		/// </summary>
		public bool UncheckQueue { set {
					this.lblName.Enabled = value;
					this.pbxIcon.Enabled = value;
					this.chboxSelected.Enabled = value;
				}
			}

		public override NSBackgroundStyle BackgroundStyle {
			get => base.BackgroundStyle;
			set {
				base.BackgroundStyle = value;
				// A selected (emphasized) row gets a light label colour, Normal gets a dark one,
				// and any other style keeps the current colour.
				if (value == NSBackgroundStyle.Emphasized)
					this.lblName.TextColor = NSColor.WindowBackground;
				else if (value == NSBackgroundStyle.Normal)
					this.lblName.TextColor = NSColor.ControlDarkShadow;
			}
		}
		#endregion

		#region Methods (2)

		/// <summary>
		/// On and mixed both pass true, so only Off passes false.
		/// </summary>
		[Action ("NodeChecked:")]
		void UncheckEditor (NSObject sender)
		{
			// This row's model is converted from/to bool:
			if (chboxSelected.State == NSCellStateValue.On || (long)chboxSelected.State == -1)
				// The reason why we have "chboxSelected.State == -1" above because it's the
				// 'mixed' state, where a checkbox has a dash "-" in it.
				LoadActivity.UpdateChildren (true);
			else
				LoadActivity.UpdateChildren (false);

			// Runs after UpdateChildren, so Tree is handed the node after its children have been
			// updated.
			Tree.TestBuilder (LoadActivity);
		}
		
		void UpdateMethod ()
		{
		}
		#endregion
	}
}
