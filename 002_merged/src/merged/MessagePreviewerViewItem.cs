/*
 * Displays one chat message as a table cell view: an HTML-styled text bubble, a grid of attachment
 * tiles, a date and an optional sender label. The nested CellProvider gives the table delegate
 * three steps per row: DisposeDevice gets a view from the table, CloseDisk fills it from a
 * ViewDictionary, and CheckFile sizes its constraints and returns the row height. CheckFile reads
 * IsIncoming and the attachment content that CloseDisk sets, so CloseDisk must run first on the
 * same view. Platform icons are decoded once, in the provider's constructor, and shared by every
 * attachment tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;
using Newtonsoft.Json.Linq;

namespace merged
{
    [Register("MessagePreviewerViewItem")]
    public sealed class MessagePreviewerViewItem : NSView
    {
        /// <summary>
        /// Set by CellProvider.CloseDisk and read by CheckFile to pick the bubble's leading offset.
        /// </summary>
        public bool IsIncoming;

        public MessagePreviewerViewItem(IntPtr handle) : base(handle) { Initialize(); }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public MessagePreviewerViewItem(NSCoder coder) : base(coder) { Initialize(); }

        // Shared initialization code
        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Fixed 100x100 tiles; CheckFile assumes this same 100-point size for each attachment
            // column and row.
            var sizes = new CGSize(100, 100);
            attachments.MinItemSize = attachments.MaxItemSize = sizes;
        }

        [Outlet]
        NSTextField message { get; set; }

        [Outlet]
        DockingPaneLoader bubble { get; set; }

        [Outlet]
        NSCollectionView attachments { get; set; }

        [Outlet]
        NSLayoutConstraint bubbleLeading { get; set; }

        [Outlet]
        NSLayoutConstraint bubbleWidth { get; set; }

        [Outlet]
        NSLayoutConstraint cvHeight { get; set; }

        [Outlet]
        NSLayoutConstraint hspaceDateActor { get; set; }

        [Outlet]
        NSTextField lblActor { get; set; }

        [Outlet]
        NSTextField lblDate { get; set; }

        [Outlet]
        NSLayoutConstraint messageWidth { get; set; }

        // Release outlets
        void ReleaseDesignerOutlets()
        {
            if (bubbleLeading != null)
            {
                bubbleLeading.Dispose();
                bubbleLeading = null;
            }
            if (bubbleWidth != null)
            {
                bubbleWidth.Dispose();
                bubbleWidth = null;
            }
            if (cvHeight != null)
            {
                cvHeight.Dispose();
                cvHeight = null;
            }
            if (lblActor != null)
            {
                lblActor.Dispose();
                lblActor = null;
            }
            if (lblDate != null)
            {
                lblDate.Dispose();
                lblDate = null;
            }
            if (messageWidth != null)
            {
                messageWidth.Dispose();
                messageWidth = null;
            }
            if (hspaceDateActor != null)
            {
                hspaceDateActor.Dispose();
                hspaceDateActor = null;
            }
        }

        // Implement component logic
        public sealed class CellProvider : ProjectEditor<MessagePreviewerViewItem, ViewDictionary>
        {
            private bool dataIsNowEncrypted;
            private readonly NSTableView tableView;

            // Bubble colors by message state
            private NSColor deletedColor = Symbol.CloseDisk(244, 56, 39, 255);
            private NSColor incomingColor = Symbol.CloseDisk(230, 229, 234, 255);
            private NSColor outgoingColor = Symbol.CloseDisk(52, 166, 252, 255);
            private NSColor specialTypeColor = Symbol.CloseDisk(81, 242, 70, 255);

            // Lookup table for platform icons
            readonly OrderedDictionary platformIcons;

            /// <summary>
            /// Decodes each ClientManager.btr entry's byte payload into an NSImage, keyed as in the
            /// source, so attachment tiles can reuse the images without decoding again.
            /// OrderedDictionary keeps insertion order, which decides which key wins the prefix
            /// search in the image loader.
            /// </summary>
            public CellProvider(NSTableView _tableView)
            {
                tableView = _tableView;
                platformIcons = new OrderedDictionary();

                foreach (DictionaryEntry de in ClientManager.btr)
                {
                    NSImage platImg = NSImage.FromStream(new MemoryStream(((ClientManager.AddinSite)de.Value).Invoke()));
                    platformIcons.Add(de.Key, platImg);
                }
            }

            public bool DataIsNowEncrypted
            {
                get { return dataIsNowEncrypted; }
                set { dataIsNowEncrypted = value; }
            }

            private string BuildHtmlHeader(String style)
            {
                return DriveTree.CloseDisk(9144) + style + DriveTree.CloseDisk(9298);
            }

            public void CloseDisk(MessagePreviewerViewItem item, ViewDictionary data)
            {
                // Dark text is used for deleted messages, incoming messages, and own messages of
                // the special type. Only ordinary outgoing messages get light text.
                bool useDarkText = data.deleted || !data.IsFromMe || (data.IsFromMe && data.MessageType == DriveTree.CloseDisk(9319));

                // Display message text
                string textStyle = useDarkText ? DriveTree.CloseDisk(9326) : DriveTree.CloseDisk(9337);
                // The style goes into an HTML header ahead of the message body, and the whole
                // string is encoded as Unicode for the HTML-to-attributed-string conversion. A
                // null message renders as an empty body.
                NSAttributedString text = new NSAttributedString(NSData.FromString(BuildHtmlHeader(textStyle) + (data.Message ?? String.Empty), NSStringEncoding.Unicode),
                                                               new NSUrl(string.Empty),
                                                               out NSDictionary documentAttributes);
                item.message.AttributedStringValue = text;
                item.bubble.keywordsID = data.IsFromMe;
                // Deleted takes priority over everything else. Otherwise own messages use the
                // special or the outgoing color, and incoming messages use the incoming color.
                item.bubble.rc = data.deleted ? deletedColor : (data.IsFromMe ? (data.MessageType == DriveTree.CloseDisk(9319) ? specialTypeColor : outgoingColor) : incomingColor);

                item.attachments.ItemPrototype = new DeploymentManager();
                // List attachments
                if (data.Attachments != null)
                {
                    if (data.Attachments.Count > 0)
                    {
                        var _ics = new List<ImageTree>();
                        foreach (var _a in data.Attachments)
                        {
                            // Each attachment becomes one tile: its keywordsID as the label, a
                            // text color matching the bubble, a lazy image loader and an
                            // activation handler.
                            _ics.Add(new ImageTree(
                                         _a.keywordsID,
                                         useDarkText ? NSColor.Black : NSColor.White,
                                         delegate
                                         {
                                             NSImage imgAtt = null;
                                             // The handle is disposed on leaving the block. An
                                             // image is loaded only if the attachment's idMap
                                             // accepts the handle's path, and a failed load is
                                             // swallowed, leaving imgAtt null.
                                             using (TreeNodeStack handle = PaneStack.dbx())
                                             {
                                                 if (_a.idMap != null && _a.idMap(TreeNodeStack.CheckFile(handle)))
                                                 {
                                                     try
                                                     {
                                                         imgAtt = new NSImage(TreeNodeStack.CheckFile(handle));
                                                     }
                                                     catch { }
                                                 }
                                             }

                                             // With no image and no apw handler, a fixed default
                                             // icon is used. With a handler, the first platform
                                             // key that prefixes apx supplies the icon, and the
                                             // result stays null if no key matches.
                                             if (imgAtt == null && _a.apw == null)
                                             {
                                                 imgAtt = (NSImage)platformIcons[DriveTree.CloseDisk(9400)];
                                             }
                                             else if (imgAtt == null)
                                             {
                                                 foreach (DictionaryEntry de in platformIcons)
                                                 {
                                                     string _source = (string)de.Key;
                                                     if (_a.apx.StartsWith(_source))
                                                     {
                                                         imgAtt = (NSImage)de.Value;
                                                         break;
                                                     }
                                                 }
                                             }

                                             return imgAtt;
                                         },
                                         delegate
                                         {
                                             // When this check returns false, the tile does
                                             // nothing when activated.
                                             if (!TextFileContext.ans.CloseDisk(FormSettings.CloseDisk(DataIsNowEncrypted), DriveTree.CloseDisk(9415), false))
                                             {
                                                 return;
                                             }

                                             // Find the name after the last separator
                                             int separatorIndex = _a.keywordsID.LastIndexOf(DriveTree.CloseDisk(9446));
                                             string _folder;
                                             // Only a separator after index 0 yields a folder.
                                             // With the separator at index 3, the folder is the
                                             // text from index 4 on; with no separator (-1) or one
                                             // at index 0, the default handle is used.
                                             if (separatorIndex > 0)
                                             {
                                                 _folder = _a.keywordsID.Substring(separatorIndex + 1);
                                             }
                                             else
                                             {
                                                 _folder = string.Empty;
                                             }

                                             TreeNodeStack _ic = separatorIndex > 0 ? PaneStack.CloseDisk(_folder) : PaneStack.dbx();
                                             // Call selection handler
                                             if (_a.apw != null && _a.apw(TreeNodeStack.CheckFile(_ic)))
                                             {
                                                 TreeNode.DisposeDevice(TreeNodeStack.CheckFile(_ic));
                                                 return;
                                             }

                                             // Reached when there is no apw handler or it returns
                                             // false.
                                             TextFileContext.anp.message.CloseDisk(DriveTree.CloseDisk(9449), DriveTree.CloseDisk(9474));
                                         }
                                     ));
                        }
                        item.attachments.Content = _ics.ToArray();
                    }
                }

                item.IsIncoming = !data.IsFromMe;
                // The date is converted to local time before formatting, and any trailing 'Z' is
                // trimmed from the result.
                item.lblDate.StringValue = data.Date.ToLocalTime().ToString(DriveTree.CloseDisk(9348)).TrimEnd('Z');

                // Set group sender
                item.lblActor.StringValue = data.Actor;
                if (data.Group != null)
                {
                    item.lblActor.StringValue = data.Actor;
                    // The 5-point gap between date and sender applies only to group messages.
                    // Without a group, the label is emptied and the gap closes to 0.
                    item.hspaceDateActor.Constant = 5;
                }
                else
                {
                    item.lblActor.StringValue = string.Empty;
                    item.hspaceDateActor.Constant = 0;
                }
            }

            public nfloat CheckFile(MessagePreviewerViewItem item, nfloat width)
            {
                // The bubble takes 90% of the row width, less 12 points of padding for the text.
                // Example: a width of 500 gives a 450 bubble and 438 for the text.
                nfloat textWidth = (width * 0.9f) - 12;

                var textSize = (item.message as MenuItemTable).CloseDisk(textWidth);
                nfloat textHeight = textSize.Height;
                // Continuing the example, floor(438 / 100) = 4 tiles per row, so 6 attachments
                // give ceil(1.5) = 2 rows, which is 200 points. Math.Max keeps the divisor at
                // least 1 when the width is under 100.
                nfloat attachmentRows = (nfloat)Math.Ceiling(item.attachments.Content.Length / Math.Max(1, Math.Floor(textWidth / 100)));
                nfloat attachmentsHeight = attachmentRows * 100;

                item.cvHeight.Constant = attachmentsHeight;
                item.bubbleWidth.Constant = width * 0.9f;
                // Outgoing bubbles start at 10% of the width, so with 90% width they sit flush
                // right; incoming bubbles start at 0.
                item.bubbleLeading.Constant = item.IsIncoming ? 0 : width * 0.1f;

                // Text height plus attachment height, with 16 and 17 points of fixed spacing
                // added.
                nfloat size = textHeight + 16 + attachmentsHeight + 17;
                return size;
            }

            /// <summary>
            /// Asks the table for a reusable view with a fixed identifier and builds a fresh one if
            /// the table returns none. The cast yields null if the view is not a
            /// MessagePreviewerViewItem.
            /// </summary>
            public NSView DisposeDevice(NSTableView _tableView, NSTableColumn _tableColumn, NSObject _item)
            {
                // Load the view from the _tableView. This should also handle initialisation from the prototype
                NSView _nsView = _tableView.MakeView(DriveTree.CloseDisk(9351), _item);

                if (_nsView == null)
                {
                    // Sanity check
                    _nsView = new BitmapTree().CloseDisk;
                }

                MessagePreviewerViewItem instance = _nsView as MessagePreviewerViewItem;

                return instance;
            }

            /// <summary>
            /// Always true, so the table delegate always uses a plain NSTableRowView instead of its
            /// non-animating row view.
            /// </summary>
            public bool BatchBuildBookmark
            {
                get { return true; }
            }

            /// <summary>
            /// Placeholder height of 48 that the delegate returns for rows not yet measured.
            /// </summary>
            public nfloat PublishDockingPane
            {
                get { return 48; }
            }
        }
    }
}
