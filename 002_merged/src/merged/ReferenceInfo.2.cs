/*
 * A table delegate that builds each cell view on demand from the ControlLoader that
 * ActivatorService returns for a row and a numeric column identifier. Text items become a text
 * view in a container, aligned vertically and optionally paired with an icon. Button items become
 * buttons recorded in TableActions, so set_CloseDisk can enable them by position. Clicks forward
 * the button's tag as an AspectService to the table. TableActions is emptied whenever the data
 * source raises its CloseDisk event.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using AppKit;
namespace merged
{
	public sealed class ReferenceInfo : NSTableViewDelegate
	{
		private List<NSButton> tableActions;
		private ActivatorService dataSource;
		private ViewEventArgs table;
		private readonly string textPrefix;
		/// <summary>
		/// The 45-point height used both as the row height and as the height of each new cell view.
		/// </summary>
		public static readonly nfloat cfm = 45;
		public List<NSButton> TableActions
		{
			get
			{
				return this.tableActions;
			}
			set
			{
				this.tableActions = value;
			}
		}
		private ActivatorService DataSource
		{
			get
			{
				return this.dataSource;
			}
			set
			{
				this.dataSource = value;
			}
		}
		public ViewEventArgs Table
		{
			get
			{
				return this.table;
			}
			set
			{
				this.table = value;
			}
		}
		private readonly NSColor cellColor = NSColor.FromSrgb(0.9764706f, 0.98039216f, 0.9721116f, 1f);
		private readonly NSColor headerColor = NSColor.FromSrgb(0.91764706f, 0.9372549f, 0.95686275f, 1f);
		private readonly NSColor highlightedCellColor = NSColor.FromSrgb(0.9882353f, 0.9764706f, 0.92156863f, 1f);
		private readonly NSColor highlightedHeaderColor = NSColor.FromSrgb(1f, 0.9607843f, 0.9137255f, 1f);
		private readonly NSColor borderColor = NSColor.FromSrgb(0.8784314f, 0.8901961f, 0.88235295f, 1f);
		public ReferenceInfo(ActivatorService source, string prefix)
		{
			this.textPrefix = prefix;
			this.DataSource = source;
			this.TableActions = new List<NSButton>();
			DataSource.CloseDisk += new PluginQueue(this.ClearTableActions);
		}
		/// <summary>
		/// Flags are applied by position in TableActions. If there are fewer flags than buttons
		/// nothing changes, and extra flags are ignored.
		/// </summary>
		public void set_CloseDisk(bool[] enabled)
		{
			if (TableActions.Count > enabled.Length)
			{
				return;
			}
			for (int index = 0; index < TableActions.Count; index++)
			{
				TableActions[index].Enabled = enabled[index];
			}
		}
		public NSTextField CloseDisk(nfloat width)
		{
			return new NSTextField(new CGRect(0, 0, width, cfm)) {
				Cell = new ConnectionProvider(),
				Alignment = NSTextAlignment.Center,
				DrawsBackground = false,
				Bezeled = false,
				Editable = false,
				WantsLayer = true
			};
		}
		/// <summary>
		/// Starts at 110x40; later only the width is changed by SizeToFit.
		/// </summary>
		public NSButton CloseDisk()
		{
			return new NSButton(new CGRect(0, 0, 110, 40)) {
				BezelStyle = NSBezelStyle.RegularSquare
			};
		}
		public NSView CloseDisk(NSView view, ControlLoader item)
		{
			// Only null text yields no view; an empty string still gets a text view.
			if (item.Text == null)
			{
				return null;
			}
			if (!item.IsButton)
			{
				var textView = new ConnectionList() { TranslatesAutoresizingMaskIntoConstraints = false, HorizontallyResizable = false, VerticallyResizable = false };
				NSView container = ConnectionEventArgs.CloseDisk(textView);
				view.AddSubview(container);
				var frame = container.Frame;
				frame.Y = 0;
				frame.X = 0;
				frame.Height = view.Frame.Height;
				frame.Width = view.Frame.Width;
				// A side icon shifts the text right by 28 and narrows it by 24; a 200-wide cell
				// gives x = 28 and width = 176.
				if (item.Icon != null)
				{
					if (!item.CentreIcon)
					{
						frame.Width -= 24;
						frame.X = 28;
					}
				}
				if (item.Icon != null)
				{
					if (item.CentreIcon)
					{
						frame.X = 18;
						if (item.Text.Contains(DriveTree.CloseDisk(268884)))
						{
							frame.X = frame.X - 10;
						}
					}
				}
				textView.Frame = frame;
				container.Frame = frame;
				textView.CloseDisk(textPrefix + item.Text);
				// The height is measured at the full available width, and then only the
				// container's height is reduced to it.
				var textHeight = textView.dal();
				frame = container.Frame;
				frame.Height = textHeight;
				// With a 45-point view and a 17-point text height, the middle case gives y = 14
				// and the third case y = 28. An unmatched vAlign keeps y at 0.
				switch (item.vAlign)
				{
				case PluginInvoker.propStoreDisposed:
					frame.Y = 0;
					break;
				case PluginInvoker.idMap:
					frame.Y = view.Frame.Height / 2 - textHeight / 2;
					break;
				case PluginInvoker.keywordsID:
					frame.Y = view.Frame.Height - textHeight;
					break;
				}
				if (item.Icon != null)
				{
					nfloat iconX = 0;
					var iconSize = 20;
					if (item.CentreIcon)
					{
						if (item.Text.Equals(string.Empty))
						{
							iconX = container.Frame.Width / 2 - 10;
						}
						else
						{
							iconSize = 33;
							string label = string.Empty;
							try
							{
								// This takes the text after the second '>' up to the next '<'.
								// Input with fewer than two '>' throws IndexOutOfRangeException,
								// which leaves the label empty.
								label = item.Text.Split(new char[] {
									'>'
								})[2].Split(new char[] {
									'<'
								})[0];
							}
							catch (IndexOutOfRangeException) {
							}
							// For a 200-wide container and the three-letter label "Yes": 100 - 10
							// - 18 - 9 = 63, or 53 when the marker string is present.
							iconX = container.Frame.Width / 2 - 10 - 18 - 3 * label.Length;
							if (item.Text.Contains(DriveTree.CloseDisk(268884)))
							{
								iconX -= 10;
							}
						}
					}
					else
					{
						iconX = 4;
					}
					// The container still has the full cell height here, since its frame is only
					// updated below, so the icon is centred in the cell whatever vAlign is.
					nfloat iconY = container.Frame.Height / 2 - iconSize / 2f;
					var iconView = new NSImageView(new CGRect(iconX, iconY, iconSize, iconSize));
					iconView.Image = item.Icon;
					view.AddSubview(iconView);
				}
				container.Frame = frame;
			}
			else
			{
				var button = CloseDisk();
				button.Title = item.Text;
				// The tag carries ButtonAction as an int, and TableButtonClicked casts it back to
				// AspectService.
				button.Tag = (int)item.ButtonAction;
				button.Target = this;
				button.Action = new ObjCRuntime.Selector(DriveTree.CloseDisk(268901));
				// Buttons stay disabled until set_CloseDisk enables them by position.
				button.Enabled = false;
				// A redrawn cell replaces the earlier button with the same title and tag. The
				// replacement is appended at the end, which shifts the positions set_CloseDisk
				// uses.
				var existing = TableActions.Find(other => other.Title == button.Title && other.Tag == button.Tag);
				if (existing != null)
				{
					TableActions.Remove(existing);
				}
				TableActions.Add(button);
				var originalFrame = button.Frame;
				button.SizeToFit();
				var fittedFrame = button.Frame;
				fittedFrame.Height = originalFrame.Height;
				// The fitted width is centred and the 40-point height is restored; a 150-wide view
				// and a 90-wide button give x = 30.
				fittedFrame.X = (view.Frame.Width - fittedFrame.Width) / 2;
				button.Frame = fittedFrame;
				view.AddSubview(button);
			}
			if (!item.IsPlain)
			{
				view.WantsLayer = true;
				view.Layer.BorderWidth = 1;
				view.Layer.BorderColor = Symbol.CloseDisk(borderColor);
				NSColor background;
				if (item.IsHighlighted)
				{
					if (item.IsHeader)
					{
						background = highlightedHeaderColor;
					}
					else
					{
						background = highlightedCellColor;
					}
				}
				else if (item.IsHeader)
				{
					background = headerColor;
				}
				else
				{
					background = cellColor;
				}
				view.Layer.BackgroundColor = Symbol.CloseDisk(background);
			}
			return view;
		}
		[Foundation.Action("TableButtonClicked:")]
		private void TableButtonClicked(Foundation.NSObject sender)
		{
			// Table is only set in GetViewForItem, and its `as` cast yields null when the table is
			// not a ViewEventArgs.
			var tag = (int)((sender as NSButton).Tag);
			var action = (AspectService)tag;
			Table.CloseDisk(action);
		}
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			Table = tableView as ViewEventArgs;
			var column = int.Parse(tableColumn.Identifier);
			var item = DataSource.CloseDisk((int)row, column);
			if (item == null)
			{
				return null;
			}
			var view = new NSView(new CGRect(0, 0, tableColumn.Width, cfm));
			view = CloseDisk(view, item);
			return view;
		}
		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			return cfm;
		}
		/// <summary>
		/// Subscribed to DataSource.CloseDisk in the constructor, so buttons from earlier data do
		/// not keep their positions.
		/// </summary>
		private void ClearTableActions()
		{
			TableActions.Clear();
		}
	}
}
