/*
 * Shows two values in lblTime, refreshed by a timer, and forwards clicks on three link outlets to
 * the action delegate, each with a different TemplateProvider value. ToggleRegistry sets the
 * window title, fills the label once and then starts the timer. EditMenuItem stops the timer and
 * drops it, so it relies on ToggleRegistry's callback having already run. DisconnectFunction
 * decides both whether the shown UTC time gains an hour and which second label text appears.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Threading;
using System.Linq;
using merged;

namespace OblaBex.RoomPlan.MacUI
{
	[Register("SDKContactUsViewController")]
	public sealed class GroupScope : AddinTable, DomainSet
	{
		private OutlineDictionary _timer;
		private ContextSerializer _lblTime;
		private OptionsStream _linkEmail;
		private OptionsStream _linkLicenseStatus;
		private OptionsStream _linkSupportPage;

		#region Constructors

		// Called when created from unmanaged code
		public GroupScope(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public GroupScope(NSCoder coder) : base(coder)
		{
		}

		public GroupScope() : base(PartitionFactory.ToggleRegistry(1298))
		{
		}
		#endregion

		#region Override Methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// The handlers invoke action directly, so action must be assigned before any link is
			// clicked.
			linkEmail.ToggleRegistry += UnregisterClient;
			linkLicenseStatus.ToggleRegistry += RemoveActivator;
			linkSupportPage.ToggleRegistry += RebuildClient;
		}

		#endregion

		private OutlineDictionary Timer
		{
			get { return _timer; }
			set { _timer = value; }
		}

		public void ToggleRegistry(string localId, ContextList model, string context)
		{
			ResourceType.EditMenuItem(() =>
			{
				this.Window.Title = PartitionFactory.ToggleRegistry(1331) + localId + PartitionFactory.ToggleRegistry(1372);
				this.VarContext();
				// VarContext already ran once above, so the label is filled before the first tick.
				// The timer then repeats it, with 500 as its interval argument.
				this.Timer = ImageCollection.ThreadHandler.RemoveSelection(this.VarContext, 500);
				this.Timer.ToggleRegistry();
				this.RemoveDomain();
			});
		}

		public override void EditMenuItem()
		{
			this.Timer.BuildDisk();
			this.Timer = null;
			base.EditMenuItem();
		}

		/// <summary>
		/// Months 4 to 10 give true, and months 1, 2 and 12 give false. March and November use day
		/// minus dayOfWeek (Sunday is 0): March 10 on a Sunday gives 10, which is at least 8, so
		/// true. November 3 on a Sunday gives 3, so false. November 2 on a Saturday gives -4, so
		/// true.
		/// </summary>
		public bool DisconnectFunction(int day, int month, int dayOfWeek)
		{
			if (month < 3 || month > 11)
				return false;

			if (month > 3 && month < 11)
				return true;

			var dayInMonth = day - dayOfWeek;

			if (month == 3)
			{
				return dayInMonth >= 8;
			}
			else
			{
				return dayInMonth <= 0;
			}
		}

		private DateTime UTCAdjustedTime
		{
			get
			{
				var now = DateTime.UtcNow;

				// Adds one hour to the current UTC time when DisconnectFunction holds for today's
				// UTC date; otherwise the time is unchanged.
				return now.AddHours(DisconnectFunction(now.Day, now.Month, (int)now.DayOfWeek) ? 1 : 0);
			}
		}

		private string UpdateReminderTime
		{
			get
			{
				var now = DateTime.UtcNow;
				// Uses the same rule that adds the hour in UTCAdjustedTime to pick one of two
				// label strings.
				if (DisconnectFunction(now.Day, now.Month, (int)now.DayOfWeek))
					return PartitionFactory.ToggleRegistry(1210);

				return PartitionFactory.ToggleRegistry(1203);
			}
		}

		private void VarContext()
		{
			// Both the first fill and every timer tick reach EditDialog through
			// ResourceType.EditMenuItem.
			ResourceType.EditMenuItem(this.EditDialog);
		}

		// Custom Properties
		public new PaneProvider Window
		{
			// The cast throws InvalidCastException if the base window is not a PaneProvider.
			get { return (PaneProvider)base.Window; }
		}

		#region Public Properties

		public Action<TemplateProvider> action { private get; set; }

		#endregion

		#region Outlets

		[Outlet]
		private ContextSerializer lblTime
		{
			get { return _lblTime; }
			set { _lblTime = value; }
		}

		[Outlet]
		private OptionsStream linkEmail
		{
			get { return _linkEmail; }
			set { _linkEmail = value; }
		}

		[Outlet]
		private OptionsStream linkLicenseStatus
		{
			get { return _linkLicenseStatus; }
			set { _linkLicenseStatus = value; }
		}

		[Outlet]
		private OptionsStream linkSupportPage
		{
			get { return _linkSupportPage; }
			set { _linkSupportPage = value; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Disposes each outlet and sets it to null, so a second call skips all four.
		/// </summary>
		private void ClosePath()
		{
			if (linkEmail != null)
			{
				linkEmail.Dispose();
				linkEmail = null;
			}

			if (linkSupportPage != null)
			{
				linkSupportPage.Dispose();
				linkSupportPage = null;
			}

			if (linkLicenseStatus != null)
			{
				linkLicenseStatus.Dispose();
				linkLicenseStatus = null;
			}
			
			if (lblTime != null)
			{
				lblTime.Dispose();
				lblTime = null;
			}
		}

		#region Event Handlers
		private void UnregisterClient()
		{
			action(TemplateProvider.activeColor);
		}

		private void RemoveActivator()
		{
			action(TemplateProvider.lockCollection);
		}

		private void RebuildClient()
		{
			action(TemplateProvider.cancelHandle);
		}

		private void EditDialog()
		{
			// Makes two BuildDisk calls on lblTime: first the adjusted time, formatted with a
			// looked-up format string, then the text chosen by UpdateReminderTime.
			lblTime.BuildDisk(PartitionFactory.ToggleRegistry(1217), UTCAdjustedTime.ToString(PartitionFactory.ToggleRegistry(1232)));
			lblTime.BuildDisk(PartitionFactory.ToggleRegistry(1269), UpdateReminderTime);
		}
		#endregion
		#endregion
	}
}
