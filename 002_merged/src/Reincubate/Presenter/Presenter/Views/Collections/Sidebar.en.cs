/*
 * Sidebar entries pair a FormStream with either a tag or a DeviceSite. ComponentConverter tracks a
 * count for one tag from a DriveHelper. It listens to the helper's ConnectLine event, asks
 * CheckPage for the tag's count on each relevant change, and raises FormatMenuItem only when the
 * count differs from the last one reported.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using norbera.presenter;
using Reincubate.Presenter.Presenter.Views.Collections;
using merged;

namespace Reincubate.Presenter.Presenter.Views.Collections
{
	public sealed class AddinCollection
	{
		public readonly FormStream variableHandle;

		public readonly DVMTagAttribute alt;

		public readonly DeviceSite alu;

		/// <summary>
		/// Each constructor fills only one of alt and alu and leaves the other at its default.
		/// </summary>
		public AddinCollection(FormStream a, DVMTagAttribute b)
		{
			variableHandle = a;
			alt = b;
		}

		public AddinCollection(FormStream a, DeviceSite b)
		{
			variableHandle = a;
			alu = b;
		}
	}

	public sealed class ComponentConverter
	{
		private readonly DVMTagAttribute variableHandle;

		private DriveHelper driveHelper;

		private readonly object syncRoot;

		private Action<int> countChanged;

		private int lastCount;

		public event Action<int> FormatMenuItem
		{
			add
			{
				Action<int> action = countChanged;
				Action<int> action2;
				do
				{
					action2 = action;
					Action<int> value2 = (Action<int>)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref countChanged, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action<int> action = countChanged;
				Action<int> action2;
				do
				{
					action2 = action;
					Action<int> value2 = (Action<int>)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref countChanged, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		public ComponentConverter(DVMTagAttribute a)
		{
			syncRoot = new object();
			countChanged = delegate
			{
			};
			// Starting at int.MinValue puts lastCount below any real count, so the first relevant
			// change always raises the event; for example, a first count of 0 still differs and is
			// sent.
			lastCount = int.MinValue;
			variableHandle = a;
		}

		public void SetDriveHelper(DriveHelper a)
		{
			// The swap happens under the lock and detaches the old helper before attaching the new
			// one, so a replaced helper no longer reaches OnDriveChanged. Passing null just
			// detaches.
			lock (syncRoot)
			{
				if (driveHelper != null)
				{
					driveHelper.ConnectLine -= OnDriveChanged;
				}
				if (a != null)
				{
					a.ConnectLine += OnDriveChanged;
				}
				driveHelper = a;
				int num = a != null ? a.CheckPage(variableHandle) : 0;
			}
		}

		private void OnDriveChanged(bool a, DVMTagAttribute b)
		{
			lock (syncRoot)
			{
				if (driveHelper == null)
				{
					return;
				}
				// A null tag counts as a change for every tag. The assignment stores the new count
				// before handlers run, and handlers run while syncRoot is held. For example, with
				// lastCount at 3, counts of 3 and then 5 raise the event once, with 5.
				if (b == null || b == variableHandle)
				{
					int num = driveHelper.CheckPage(variableHandle);
					if (num != lastCount)
					{
						countChanged(lastCount = num);
					}
				}
			}
		}
	}
}
