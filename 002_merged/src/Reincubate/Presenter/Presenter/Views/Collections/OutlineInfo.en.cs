/*
 * OutlineInfo holds sidebar menu state for one PcitureDictionary. SplitImage attaches the
 * dictionary and hooks its CheckPage event. Configure or ResetConfiguration choose a
 * ReferenceProvider mode, and UpdateActions turns that mode into a list of AddinCollection entries
 * passed to the dictionary's ConnectLine. Entries built there raise the SearchCommand or
 * ReduceActivity subscribers. The nested ConfigSite wraps an XmlFileType, derives its title,
 * detail text and flags from the item's exCount, and runs a stored action when CheckPage is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using Reincubate.Presenter.Presenter.Views.Collections;
using norbera.presenter;
using merged;

namespace Reincubate.Presenter.Presenter.Views.Collections
{
	public sealed class OutlineInfo : DeviceCollection, ProjectQueue
	{
		/// <summary>
		/// Every property reads exCount at the moment it is accessed, so the text and flags follow
		/// later changes to the wrapped XmlFileType.
		/// </summary>
		private sealed class ConfigSite : DirectoryContext
		{
			protected readonly XmlFileType variableHandle;

			private readonly string prefix;

			private readonly Action action;

			public string Title
			{
				get
				{
					// FormatMenuItem here is ConfigSite's own flag (exCount == -4), not the outer
					// class's string property. For -4 the title is a fixed text joined directly to
					// the name. For any other value, the prefix and name go through a format
					// string and surrounding whitespace is trimmed.
					if (!FormatMenuItem)
					{
						return string.Format(WindowSite.FormatMenuItem(24155), prefix, variableHandle.descriptor.Named).Trim();
					}
					return WindowSite.FormatMenuItem(24170) + variableHandle.descriptor.Named;
				}
			}

			public string Detail
			{
				get
				{
					int exCount = variableHandle.exCount;
					// The three negative sentinels produce an empty detail. Any other value,
					// including 0 or a count such as 5, is formatted into the middle of three
					// concatenated strings.
					if (exCount == -1 || exCount == -2 || exCount == -4)
					{
						return "";
					}
					return WindowSite.FormatMenuItem(24183) + string.Format(WindowSite.FormatMenuItem(24186), exCount) + WindowSite.FormatMenuItem(24199);
				}
			}

			/// <summary>
			/// Only an exCount of exactly 0 disables the entry; the negative sentinels still count
			/// as enabled.
			/// </summary>
			public bool Enabled => variableHandle.exCount != 0;

			public bool FormatMenuItem => variableHandle.exCount == -4;

			public bool ConnectLine => variableHandle.exCount == -2;

			public ConfigSite(XmlFileType a, string b, Action d)
			{
				variableHandle = a;
				prefix = b;
				action = d;
			}

			/// <summary>
			/// Runs the action given to the constructor, once per call.
			/// </summary>
			public void CheckPage()
			{
				action();
			}
		}

		private PcitureDictionary variableHandle;

		private Action searchCommand;

		private Action uriList;

		public Action versionInstance;

		public Action<string, Action<string>, bool> alw;

		private ActivatorInvoker actionConfigOverride;

		private ReferenceProvider mode;

		private object syncRoot;

		private DriveHelper driveHelper;

		private bool disabled;

		private HashSet<DVMTagAttribute> handledTags;

		public string FormatMenuItem => WindowSite.FormatMenuItem(23916);

		/// <summary>
		/// Both events use lock-free add and remove. The loop builds a new combined delegate and
		/// publishes it with CompareExchange, and retries if another thread replaced the field in
		/// between, so no subscription is lost.
		/// </summary>
		public event Action SearchCommand
		{
			add
			{
				Action action = searchCommand;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref searchCommand, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action action = searchCommand;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref searchCommand, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		public event Action ReduceActivity
		{
			add
			{
				Action action = uriList;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Combine(action2, value);
					action = Interlocked.CompareExchange(ref uriList, value2, action2);
				}
				while ((object)action != action2);
			}
			remove
			{
				Action action = uriList;
				Action action2;
				do
				{
					action2 = action;
					Action value2 = (Action)Delegate.Remove(action2, value);
					action = Interlocked.CompareExchange(ref uriList, value2, action2);
				}
				while ((object)action != action2);
			}
		}

		private ActivatorInvoker ActionConfigOverride
		{
			get
			{
				return actionConfigOverride;
			}
			set
			{
				actionConfigOverride = value;
			}
		}

		private ReferenceProvider Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
			}
		}

		public OutlineInfo()
		{
			// Starting with empty delegates lets these fields be invoked or handed on without a
			// null check. Because the no-op stays in the invocation list, removing every
			// subscriber leaves it in place rather than null.
			searchCommand = delegate
			{
			};
			uriList = delegate
			{
			};
			versionInstance = delegate
			{
			};
			alw = delegate
			{
			};
			syncRoot = new object();
			handledTags = new HashSet<DVMTagAttribute>();
		}

		public void SplitImage(PcitureDictionary a)
		{
			variableHandle = a;
			// From here on, DisableForm runs each time the dictionary raises CheckPage.
			variableHandle.CheckPage += DisableForm;
		}

		/// <summary>
		/// This only stores the override and the mode; the action list is rebuilt in UpdateActions.
		/// Calling Configure with no arguments gives the same state as ResetConfiguration.
		/// </summary>
		public void Configure(ActivatorInvoker a = null, ReferenceProvider b = ReferenceProvider.variableHandle)
		{
			ActionConfigOverride = a;
			Mode = b;
		}

		public void ResetConfiguration()
		{
			ActionConfigOverride = null;
			Mode = ReferenceProvider.variableHandle;
		}

		private void ShowDetachWindow(PaneInvoker a)
		{
			ActivatorResolver.akj.threadHandler.CheckPage(new LineLayout(a.DetachWindow));
		}

		private void ShowPaneWindow(PaneInvoker a)
		{
			ActivatorResolver.akj.threadHandler.CheckPage(new LineLayout(a.fbt));
		}

		private void UpdateActions()
		{
			// The modes variableHandle, fontAvailable, idAvailable and versionSet clear the
			// actions with an empty list. versionInstance adds one entry that raises
			// ReduceActivity, and uriList adds two entries that both raise SearchCommand. The
			// delegate passed is the field's value at this moment, and delegates are immutable, so
			// handlers subscribed later are not called by these entries until the list is rebuilt.
			switch (Mode)
			{
			case ReferenceProvider.variableHandle:
			case ReferenceProvider.fontAvailable:
			case ReferenceProvider.idAvailable:
			case ReferenceProvider.versionSet:
				variableHandle.ConnectLine(new List<AddinCollection>());
				break;
			case ReferenceProvider.versionInstance:
				variableHandle.ConnectLine(new List<AddinCollection>
				{
					new AddinCollection(new NetworkDesigner(WindowSite.FormatMenuItem(24084), "", uriList, enabled: true), DeviceSite.fontAvailable)
				});
				break;
			case ReferenceProvider.uriList:
				variableHandle.ConnectLine(new List<AddinCollection>
				{
					new AddinCollection(new NetworkDesigner(WindowSite.FormatMenuItem(23950), "", searchCommand, enabled: true), DeviceSite.uriList),
					new AddinCollection(new NetworkDesigner(WindowSite.FormatMenuItem(23991), "", searchCommand, enabled: true), DeviceSite.versionInstance)
				});
				break;
			}
		}

		/// <summary>
		/// Every mode yields at least one name. uriList and versionInstance yield two, idAvailable
		/// and versionSet share the same single name, and any unlisted value, including
		/// variableHandle, falls to the default single name.
		/// </summary>
		private static List<string> GetNames(ReferenceProvider a)
		{
			return a switch
			{
				ReferenceProvider.fontAvailable => new List<string>
				{
					WindowSite.FormatMenuItem(24129)
				}, 
				ReferenceProvider.idAvailable => new List<string>
				{
					WindowSite.FormatMenuItem(14255)
				}, 
				ReferenceProvider.versionSet => new List<string>
				{
					WindowSite.FormatMenuItem(14255)
				}, 
				ReferenceProvider.uriList => new List<string>
				{
					WindowSite.FormatMenuItem(24146),
					WindowSite.FormatMenuItem(14255)
				}, 
				ReferenceProvider.versionInstance => new List<string>
				{
					WindowSite.FormatMenuItem(24146),
					WindowSite.FormatMenuItem(14255)
				}, 
				_ => new List<string>
				{
					WindowSite.FormatMenuItem(24146)
				}, 
			};
		}

		/// <summary>
		/// Accepts every tag unconditionally.
		/// </summary>
		public bool ConnectLine(DVMTagAttribute a)
		{
			return true;
		}

		private void DisableForm()
		{
			// Marks this instance disabled and turns off SelectXmlFile on the attached dictionary;
			// no code here sets it back.
			disabled = true;
			variableHandle.SelectXmlFile = false;
		}
	}
}
