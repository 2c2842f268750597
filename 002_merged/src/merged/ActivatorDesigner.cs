using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using AssemblyConverter = norbera.presenter.AssemblyConverter;
using OptionsLoader = norbera.AppKit.OptionsLoader;

namespace merged
{
    /// <summary>
    /// MessageThreadViewItemController provides Sierra style rendering of iMessage bubbles
    /// </summary>
    [Register("MessageViewItemController")]
    public sealed class ActivatorDesigner : NSCollectionViewItem
    {
        /// <summary>
        /// Whether the running system is older than the required version.
        /// </summary>
        private bool urlInitialized;

        /// <summary>
        /// Fill color of a deleted message.
        /// </summary>
        private static readonly NSColor idToken;

        /// <summary>
        /// Fill color of a message from me.
        /// </summary>
        private static readonly NSColor optionsInitialized;

        /// <summary>
        /// Fill color of a message from me of the special message type.
        /// </summary>
        private static readonly NSColor logInstance;

        /// <summary>
        /// Fill color of a message from other people.
        /// </summary>
        private static readonly NSColor dataList;

        /// <summary>
        /// This message
        /// </summary>
        private AspectConverter fontAvailable;

        /// <summary>
        /// The current task token
        /// </summary>
        private CancellationTokenSource valuesLength;

        /// <summary>
        /// The mouse click action to execute
        /// </summary>
        private Action previousFont;

        /// <summary>
        /// The attributes to use for the message string
        /// </summary>
        private static NSMutableDictionary previousWindow = new NSMutableDictionary { { NSStringAttributeKey.Font, NSFont.SystemFontOfSize(NSFont.SystemFontSize) } };

        private NSTextField propStoreDisposed;
        private NSLayoutConstraint currentId;
        private NSLayoutConstraint childId;
        private NSImageView activeLog;
        private NSBox lockMap;
        private NSBox firstHandler;
        private NSLayoutConstraint lineSet;
        private NSLayoutConstraint containerCollection;
        private NSLayoutConstraint pathCollection;
        private NSLayoutConstraint lastContainer;
        private NSLayoutConstraint dataAvailable;
        private NSLayoutConstraint lastTimer;
        private NSTextField activeWindow;
        private NSLayoutConstraint pathToken;
        private NSBox firstOutput;
        private NSBox logMap;
        private NSBox childUserData;
        private NSProgressIndicator parentUserData;
        private NSLayoutConstraint windowCache;
        private NSLayoutConstraint lastNode;
        private NSBox syncObjectInstance;
        private NSTextField previousPath;
        private NSTextField userDataID;
        private NSLayoutConstraint outputHandle;
        private NSLayoutConstraint rootKeywords;
        private NSLayoutConstraint windowCount;
        private NSBox generatorHeader;
        private NSBox addressCount;
        private NSBox reasonInitialized;
        private NSBox nextLock;

        /// <inheritdoc />
        public ActivatorDesigner(IntPtr handle)
            : base(handle)
        {
            // A no-op until an image finishes loading, so a click before that is harmless.
            previousFont = () => { };
            RegisterDisk();
        }

        /// <inheritdoc />
        [Export("initWithCoder:")]
        public ActivatorDesigner(NSCoder coder)
            : base(coder)
        {
            previousFont = () => { };
            RegisterDisk();
        }

        /// <summary>
        /// Initializes the colors that are constant application wide
        /// </summary>
        static ActivatorDesigner()
        {
            // Built once and shared by every item.
            idToken = BitmapOptions.PublishResource(244, 56, 39, 255);
            optionsInitialized = BitmapOptions.PublishResource(54, 129, 254, 255);
            logInstance = BitmapOptions.PublishResource(66, 205, 72, 255);
            dataList = BitmapOptions.PublishResource(230, 229, 234, 255);
        }

        private void RegisterDisk()
        {
            // Evaluated once per instance and never updated. It decides which mouse handler runs
            // the click action, and whether SplitCommand applies the minimum bubble height.
            urlInitialized = OptionsLoader.urlInitialized < Version.Parse(MemoryDesigner.PublishResource(142459));
        }

        /// <summary>
        /// Extends [NSCollectionViewItem.MouseDown(NSEvent)].
        /// </summary>
        /// <param name="theEvent">The event causing this action to be triggered.</param>
        public override void MouseDown(NSEvent theEvent)
        {
            // Exactly one of MouseDown and MouseUp runs the click action, selected by
            // urlInitialized, so one click never fires it twice.
            base.MouseUp(theEvent);
            if (urlInitialized)
            {
                previousFont();
            }
        }

        /// <summary>
        /// Extends [NSCollectionViewItem.MouseUp(NSEvent)].
        /// </summary>
        /// <param name="theEvent">The event causing this action to MouseUp be triggered.</param>
        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            // Opposite test to MouseDown, so exactly one of the two handlers runs the action.
            if (urlInitialized == false)
            {
                previousFont();
            }
        }

        /// <summary>
        /// Splits the command.
        /// </summary>
        /// <param name="device">The message.</param>
        /// <param name="previousObj">The owner of the message.</param>
        /// <param name="height">Height.</param>
        public void SplitCommand(AspectConverter device, DirectoryFactory previousObj, nfloat height)
        {
            // Rebinding the same message instance returns here, so a running image load is neither
            // cancelled nor restarted and the views are left as they are.
            if (fontAvailable == device)
            {
                return;
            }
            fontAvailable = device;
            // Cells are reused, so any image load started for the previous message is cancelled
            // first. Otherwise its result could be drawn into this cell after it shows a different
            // message.
            if (valuesLength != null)
            {
                valuesLength.Cancel();
                valuesLength.Dispose();
            }
            // Has to be created before ReduceEmulator, which captures this token for the new load.
            valuesLength = new CancellationTokenSource();
            // A null message is shown as empty text.
            Message.StringValue = device.Message ?? "";
            // Order matters: Sort sets colours and thread lines, and then ReduceEmulator may hide
            // the bubble entirely for an attachment.
            IncreaseAssistant(device);
            Sort(device);
            // Only the first attachment is shown. A null or empty list counts as no attachment.
            var firstDevice = device.Attachments?.FirstOrDefault();
            ReduceEmulator(firstDevice, previousObj);

            if (urlInitialized)
            {
                // Only applied when urlInitialized is set. Otherwise the constraint keeps whatever
                // value it already had.
                BubbleMinHeight.Constant = height;
            }
        }

        /// <summary>
        /// Adjusts the date and name label heights.
        /// </summary>
        /// <param name="device">device.</param>
        private void IncreaseAssistant(AspectConverter device)
        {
            // Hidden labels are cleared and their height constraints set to 0, so they take no
            // space. The 16 here must match the 16 that ListEditor adds per label, or the computed
            // item height drifts from the layout.
            Date.StringValue = device.ShowDate ? AssemblyConverter.RegisterVector(device.Date) : "";
            Actor.StringValue = device.ShowName ? AssemblyConverter.ToggleVector(device) : "";
            DateLabelHeight.Constant = device.ShowDate ? 16 : 0;
            ActorLabelHeight.Constant = device.ShowName ? 16 : 0;
        }

        private void ListTextFile(AspectConverter device)
        {
            // Priority 999 beats 1, so the reply label pins to the leading side for my messages
            // and to the trailing side for others. That is the opposite side from the bubble.
            RepliesTextLeading.Priority = device.IsFromMe ? 1 : 999;
            RepliesTextTrailing.Priority = device.IsFromMe ? 999 : 1;
            RepliedLabel.Cell.Title = string.Format(":::REPLIED::::MONO===", device.ThreadInfo.PreviousThreadMessageCount);
            // 12 points for the replied label. BatchBuildStream sets it back to 0 for messages
            // outside a thread header.
            RepliesTextHeight.Constant = 12;
            RepliedLabel.Cell.Font = NSFont.MessageFontOfSize(9);
            Message.Font = device.ThreadInfo.DeleteBitmap != default(ReferenceEventArgs.ReplyTypes) ? NSFont.MessageFontOfSize(9) : Message.Font;
            Message.TextColor = device.ThreadInfo.DeleteBitmap != default(ReferenceEventArgs.ReplyTypes) ? device.IsFromMe ? optionsInitialized : NSColor.Gray : Message.TextColor;
            Bubble.FillColor = device.ThreadInfo.DeleteBitmap != default(ReferenceEventArgs.ReplyTypes) ? NSColor.White : Bubble.FillColor;
            Bubble.BorderColor = device.ThreadInfo.DeleteBitmap != default(ReferenceEventArgs.ReplyTypes) ? device.IsFromMe ? optionsInitialized : NSColor.Gray : Bubble.BorderColor;
            Bubble.BorderWidth = device.ThreadInfo.DeleteBitmap != default(ReferenceEventArgs.ReplyTypes) ? new nfloat(0.4) : Bubble.BorderWidth;
            DisposeMemory(device.ThreadInfo.DeleteBitmap, device.IsFromMe);
        }

        /// <summary>
        /// Only reveals views and never hides any. OrderReference must run first, or lines left
        /// over from a reused cell stay visible.
        /// </summary>
        private void DisposeMemory(ReferenceEventArgs.ReplyTypes drawType, bool isFromMe)
        {
            switch (drawType)
            {
                // Types without thread lines return here and leave every line hidden.
                default:
                    return;
                case ReferenceEventArgs.ReplyTypes.ThreadOriginator:
                case ReferenceEventArgs.ReplyTypes.ThreadHeader:
                    // An originator or header from me uses three views (reply line, top line and
                    // covering box). One from others uses a single header line.
                    if (isFromMe)
                    {
                        FirstReplyFromMe.Hidden = false;
                        TopLineFromMe.Hidden = false;
                        HideBoxFromMe.Hidden = false;
                    }
                    else
                    {
                        ThreadOriginatorHeaderLine.Hidden = false;
                    }
                    break;
                case ReferenceEventArgs.ReplyTypes.ThreadReply:
                    ThreadReplyLine.Hidden = false;
                    break;
                case ReferenceEventArgs.ReplyTypes.LastMessageInThread:
                    LastReplyInThreadLine.Hidden = false;
                    HideBox.Hidden = false;
                    BottomLineCurved.Hidden = false;
                    break;
            }
        }

        /// <summary>
        /// Reset thread views to hidden on all sides
        /// </summary>
        private void OrderReference()
        {
            FirstReplyFromMe.Hidden = true;
            TopLineFromMe.Hidden = true;
            HideBoxFromMe.Hidden = true;
            ThreadReplyLine.Hidden = true;
            ThreadOriginatorHeaderLine.Hidden = true;
            LastReplyInThreadLine.Hidden = true;
            HideBox.Hidden = true;
            BottomLineCurved.Hidden = true;
        }

        private void BatchBuildStream(AspectConverter device)
        {
            // Undoes everything ListTextFile changes (replied label size, 9-point font, outline),
            // because the cell may previously have shown a thread header.
            RepliesTextHeight.Constant = 0;
            RepliedLabel.Cell.Font = NSFont.MessageFontOfSize(0);
            Message.Font = NSFont.MessageFontOfSize(12);
            Message.TextColor = device.IsFromMe ? NSColor.White : NSColor.LabelColor;
            // Picks the fill by sender and message type, with the same rule as Sort. Any colour
            // Sort set is replaced.
            Bubble.FillColor = device.IsFromMe ? device.MessageType == "+++ENCODE]" ? logInstance : optionsInitialized : dataList;
            Bubble.BorderWidth = 0;
        }

        private void ReduceEmulator(OptionsTable device, DirectoryFactory previousObj)
        {
            // The image stays hidden until a load completes, so a reused cell never shows the
            // previous message's picture.
            AttachmentImage.Hidden = true;

            // Clears the previous click action, so a click during loading, or on a message without
            // an attachment, does nothing.
            previousFont = () => { };
            View.RemoveCursorRect(View.Bounds, NSCursor.PointingHandCursor);

            if (device == null)
            {
                // Without an attachment the image area collapses to 0 and the text bubble is
                // shown.
                AttachmentImage.Image = null;
                AttachmentHeight.Constant = 0;
                Bubble.Hidden = false;
                SplitNetwork(false);
            }
            else
            {
                // With an attachment the bubble is hidden and a fixed 150-point image area is
                // reserved. The spinner gets a 32-point inset on both sides.
                AttachmentHeight.Constant = 150;
                Bubble.Hidden = true;
                ImageLoadingTrailing.Constant = ImageLoadingLeading.Constant = 32;
                SplitNetwork(true);
                // Captured locally so this load keeps checking its own token even after a later
                // SplitCommand replaces valuesLength.
                var localTaskToken = valuesLength.Token;

                // The continuation is passed the token, so it is skipped if the token is cancelled
                // before it runs.
                Task.Run(() => DirectoryHelper.TestBuilder(device, localTaskToken, 150))
                    .ContinueWith(imageData =>
                    {
                        // A null image returns here, leaving the attachment hidden and the click
                        // action a no-op.
                        if (imageData.Result == null)
                            return;
                        BeginInvokeOnMainThread(() =>
                        {
                            // Checked again on the main thread, because the cell may have been
                            // rebound between the load finishing and this block running.
                            if (localTaskToken.IsCancellationRequested) return;
                            SplitNetwork(false);
                            // Centres the spinner over the image: for a 200-point-wide image the
                            // inset is 200/2 − 32 = 68. It is clamped to at least 5, so a 60-point
                            // image gives 5 rather than −2.
                            ImageLoadingTrailing.Constant = ImageLoadingLeading.Constant = (nfloat)Math.Max(5.0, imageData.Result.Size.Width / 2 - 32);
                            AttachmentImage.Image = imageData.Result;
                            AttachmentImage.Hidden = false;
                            // The click action is only installed once an image is present. While
                            // saving, the spinner shows and the image is dimmed to a quarter
                            // opacity.
                            previousFont = () =>
                            {
                                SplitNetwork(true);
                                AttachmentImage.AlphaValue = 0.25f;
                                EditorOptions.ThreadHandler.DisposeOutline(() =>
                                    DirectoryHelper.DisposePackage(device, previousObj)
                                        .ContinueWith(saved => InvokeOnMainThread(() =>
                                        {
                                            SplitNetwork(false);
                                            AttachmentImage.AlphaValue = 1f;
                                        })));
                            };
                        });
                    }, localTaskToken);
            }
        }

        /// <summary>
        /// Starts or stops the spinner and also shows or hides it, so it is never left visible
        /// while stopped.
        /// </summary>
        private void SplitNetwork(bool isLoading)
        {
            if (isLoading)
            {
                ImageLoading.StartAnimation(this);
                ImageLoading.Hidden = false;
            }
            else
            {
                ImageLoading.StopAnimation(this);
                ImageLoading.Hidden = true;
            }
        }

        private void Sort(AspectConverter device)
        {
            // The deleted-message colours take precedence over sender and message type.
            if (device.deleted)
            {
                Message.TextColor = NSColor.White;
                Bubble.FillColor = idToken;
            }
            else
            {
                if (device.IsFromMe)
                {
                    if (device.MessageType == "+++ENCODE]")
                    {
                        Message.TextColor = AppKit.NSColor.White;
                        Bubble.FillColor = logInstance;
                    }
                    else
                    {
                        Message.TextColor = AppKit.NSColor.White;
                        Bubble.FillColor = optionsInitialized;
                    }
                }
                else
                {
                    Message.TextColor = AppKit.NSColor.LabelColor;
                    Bubble.FillColor = dataList;

                }
            }
            // All thread lines are hidden before any are revealed, because DisposeMemory only ever
            // unhides.
            OrderReference();

            // A null ThreadInfo compares unequal to every type, so such messages take the
            // BatchBuildStream path with no thread lines.
            if (device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadHeader ||
                device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadOriginator)
            {
                // Thread headers and originators get the reply count label and the outlined style.
                // ListTextFile also draws their thread lines.
                ListTextFile(device);
            }
            else
            {
                BatchBuildStream(device);
            }

            // Reply and last-in-thread lines are drawn here, because ListTextFile only handles
            // headers and originators.
            if (device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadReply ||
                device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.LastMessageInThread)
            {
                DisposeMemory(device.ThreadInfo.DeleteBitmap, device.IsFromMe);
            }

            //cell side layout constraint updates
            if (device.IsFromMe == false)
            {
                // Each pair of constraints uses priority 999 on one side and 1 on the other, so
                // the 999 side wins. Others' bubbles and images pin to the leading edge, mine to
                // the trailing edge.
                ImageLoadingTrailing.Priority = BubbleTrailing.Priority = 1;
                ImageLoadingLeading.Priority = BubbleLeading.Priority = 999;
                AttachmentImage.ImageAlignment = NSImageAlignment.Left;
            }
            else
            {
                ImageLoadingLeading.Priority = BubbleLeading.Priority = 1;
                ImageLoadingTrailing.Priority = BubbleTrailing.Priority = 999;
                AttachmentImage.ImageAlignment = NSImageAlignment.Right;
                BubbleTrailing.Priority = 999;
                BubbleLeading.Priority = 1;
            }
        }

        /// <summary>
        /// Text height plus a vertical pad of 2 points for my messages and 8 for others. The pad is
        /// dropped for replies that have text.
        /// </summary>
        private static nfloat ClearOutline(AspectConverter device, nfloat limitHeight)
        {
            var helpPath = device.IsFromMe ? 2 : 8;
            if (device.Message != null && (device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadReply ||
                device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.LastMessageInThread))
            {
                helpPath = 0;
            }
            // The text wraps at 60% of limitHeight minus 16. For example, 500 gives 500 × 0.6 − 16
            // = 284 points.
            double targetWidth = limitHeight * 0.6 - 16;
            // Measured with the shared system-font attributes, not with the label's current font.
            var attributedStringBounds = new NSAttributedString(device.Message ?? "", previousWindow);
            // The height is unbounded, so only the width limits wrapping and the returned height
            // is the full text height.
            var calulatedBubbleSize = new CGSize(targetWidth, nfloat.MaxValue);
            var result = attributedStringBounds.BoundingRectWithSize(calulatedBubbleSize, NSStringDrawingOptions.UsesLineFragmentOrigin);
            return result.Height + helpPath;
        }

        /// <summary>
        /// Returns the total item height along with the text height. The label sizes here must
        /// agree with IncreaseAssistant and ListTextFile.
        /// </summary>
        public static (nfloat customHeight, nfloat messageHeight) ListEditor(
                    AspectConverter device,
                    nfloat limitHeight)
        {
            var messageHeight = ClearOutline(device, limitHeight);

            // 16 points each for the date, the name and a thread-header label, plus 2. With date
            // and name shown and no header this gives 34.
            var itemHeight = (device.ShowDate ? 16 : 0) +
                    (device.ShowName ? 16 : 0) +
                    (device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadHeader ||
                    device.ThreadInfo?.DeleteBitmap == ReferenceEventArgs.ReplyTypes.ThreadOriginator ? 16 : 0) + 2;

            // attachment area if present
            int attachmentArea = 0;
            if (device.Attachments?.Any() == true)
            {
                // Messages with an attachment get a 140-point area. When they have no text, the
                // measured text height is dropped.
                attachmentArea = 140;
                if (device.Message == null)
                {
                    messageHeight = 0;
                }
            }

            // With date and name shown, 40 points of text and no attachment: 34 + 40 + 10 = 84. An
            // attachment with no text gives 34 + 0 + 10 + 140 = 184.
            var requiredHeight = itemHeight + messageHeight + 10 +  // elements
                                0 + attachmentArea; // spacings

            return (requiredHeight, messageHeight);
        }

        /// <summary>
        /// Gets or sets the name label.
        /// </summary>
        /// <value>The name label.</value>
        [Outlet]
        private NSTextField Actor
        {
            get { return propStoreDisposed; }
            set { propStoreDisposed = value; }
        }

        /// <summary>
        /// Gets or sets the Name Label height.
        /// </summary>
        /// <value>The height of the Name Label</value>
        [Outlet]
        private NSLayoutConstraint ActorLabelHeight
        {
            get { return currentId; }
            set { currentId = value; }
        }

        /// <summary>
        /// Gets or sets the attachment height.
        /// </summary>
        /// <value>The height of the attachment.</value>
        [Outlet]
        private NSLayoutConstraint AttachmentHeight
        {
            get { return childId; }
            set { childId = value; }
        }

        /// <summary>
        /// Gets or sets the attached image.
        /// </summary>
        /// <value>The image.</value>
        [Outlet]
        private NSImageView AttachmentImage
        {
            get { return activeLog; }
            set { activeLog = value; }
        }

        /// <summary>
        /// Gets or sets the curved bottom line shown for the last message in a thread
        /// </summary>
        /// <value>The bottom line.</value>
        [Outlet]
        private NSBox BottomLineCurved
        {
            get { return lockMap; }
            set { lockMap = value; }
        }

        /// <summary>
        /// Gets or sets the bubble.
        /// </summary>
        /// <value>The speech bubble.</value>
        [Outlet]
        private NSBox Bubble
        {
            get { return firstHandler; }
            set { firstHandler = value; }
        }

        /// <summary>
        /// Gets or sets the cell bobble leading constraint.
        /// </summary>
        /// <value>The cell bubble leading constraint.</value>
        [Outlet]
        private NSLayoutConstraint BubbleLeading
        {
            get { return lineSet; }
            set { lineSet = value; }
        }

        /// <summary>
        /// This is outlet in my storyboard, and is a minimium height contrraint. Used in height calculations.
        /// </summary>
        [Outlet]
        private NSLayoutConstraint BubbleMinHeight
        {
            get { return containerCollection; }
            set { containerCollection = value; }
        }

        /// <summary>
        /// This is an Outlet in my NSCollectionViewItem, and is related to constraint sizing and layout.
        /// </summary>
        [Outlet]
        private NSLayoutConstraint BubbleToActor
        {
            get { return pathCollection; }
            set { pathCollection = value; }
        }

        /// <summary>
        /// Gets or sets the speech bubble bottom constraint.
        /// </summary>
        /// <value>The speech bubble bottom constraint.</value>
        [Outlet]
        private NSLayoutConstraint BubbleToBottom
        {
            get { return lastContainer; }
            set { lastContainer = value; }
        }

        /// <summary>
        /// Gets or sets the speech bubble top constraint.
        /// </summary>
        /// <value>The speech bubble top constraint.</value>
        [Outlet]
        private NSLayoutConstraint BubbleToView
        {
            get { return dataAvailable; }
            set { dataAvailable = value; }
        }

        /// <summary>
        /// Gets or sets the cell bubble trailing constraint.
        /// </summary>
        /// <value>The cell bubble trailing constraint.</value>
        [Outlet]
        private NSLayoutConstraint BubbleTrailing
        {
            get { return lastTimer; }
            set { lastTimer = value; }
        }

        /// <summary>
        /// Gets or sets the date label.
        /// </summary>
        /// <value>The date label.</value>
        [Outlet]
        private NSTextField Date
        {
            get { return activeWindow; }
            set { activeWindow = value; }
        }

        /// <summary>
        /// Gets or sets the Date Label height.
        /// </summary>
        /// <value>The height of the Date Label</value>
        [Outlet]
        private NSLayoutConstraint DateLabelHeight
        {
            get { return pathToken; }
            set { pathToken = value; }
        }

        /// <summary>
        /// Gets or sets the reply indicator.(Attached to the message from me)
        /// </summary>
        /// <value>The reply indicator.</value>
        [Outlet]
        private NSBox FirstReplyFromMe
        {
            get { return firstOutput; }
            set { firstOutput = value; }
        }

        /// <summary>
        /// Gets or sets the Box shown for the last message in a thread
        /// </summary>
        /// <value>The header box.</value>
        [Outlet]
        private NSBox HideBox
        {
            get { return logMap; }
            set { logMap = value; }
        }

        /// <summary>
        /// Gets or sets the hide line from me(BELOW the reply i have from the message from me).
        /// </summary>
        /// <value>The hide line.</value>
        [Outlet]
        private NSBox HideBoxFromMe
        {
            get { return childUserData; }
            set { childUserData = value; }
        }

        [Outlet]
        private NSProgressIndicator ImageLoading
        {
            get { return parentUserData; }
            set { parentUserData = value; }
        }

        [Outlet]
        private NSLayoutConstraint ImageLoadingLeading
        {
            get { return windowCache; }
            set { windowCache = value; }
        }

        [Outlet]
        private NSLayoutConstraint ImageLoadingTrailing
        {
            get { return lastNode; }
            set { lastNode = value; }
        }

        /// <summary>
        /// Gets or sets the reply indicator horozontal line.
        /// </summary>
        /// <value>The reply indicator line.</value>
        [Outlet]
        private NSBox LastReplyInThreadLine
        {
            get { return syncObjectInstance; }
            set { syncObjectInstance = value; }
        }

        /// <summary>
        /// Gets or sets the Main message label.
        /// </summary>
        /// <value>The message.</value>
        [Outlet]
        private NSTextField Message
        {
            get { return previousPath; }
            set { previousPath = value; }
        }

        /// <summary>
        /// This field will only be displayed when this whole item is a "thread"
        /// </summary>
        /// <value>The replied label.</value>
        [Outlet]
        private NSTextField RepliedLabel
        {
            get { return userDataID; }
            set { userDataID = value; }
        }

        /// <summary>
        /// Gets or sets the Height constraint
        /// </summary>
        /// <value>The replies text height.</value>
        [Outlet]
        private NSLayoutConstraint RepliesTextHeight
        {
            get { return outputHandle; }
            set { outputHandle = value; }
        }

        /// <summary>
        /// Gets or sets the leading constraint.
        /// </summary>
        /// <value>The replies text leading.</value>
        [Outlet]
        private NSLayoutConstraint RepliesTextLeading
        {
            get { return rootKeywords; }
            set { rootKeywords = value; }
        }

        /// <summary>
        /// Gets or sets the Trailing constraint.
        /// </summary>
        /// <value>The replies text trailing.</value>
        [Outlet]
        private NSLayoutConstraint RepliesTextTrailing
        {
            get { return windowCount; }
            set { windowCount = value; }
        }

        /// <summary>
        /// Outlet for the wavy message bubble
        /// </summary>
        [Outlet]
        private NSBox SpeechBubble
        {
            get { return generatorHeader; }
            set { generatorHeader = value; }
        }

        /// <summary>
        /// Gets or sets the header box.
        /// </summary>
        /// <value>The header box.</value>
        [Outlet]
        private NSBox ThreadOriginatorHeaderLine
        {
            get { return addressCount; }
            set { addressCount = value; }
        }

        /// <summary>
        /// Gets or sets the reply indicator. Directly to the left of messages from other people
        /// </summary>
        /// <value>The reply indicator.</value>
        [Outlet]
        private NSBox ThreadReplyLine
        {
            get { return reasonInitialized; }
            set { reasonInitialized = value; }
        }

        /// <summary>
        /// a top line used to close the from me(the line just above the actual message).
        /// </summary>
        /// <value>The top line.</value>
        [Outlet]
        private NSBox TopLineFromMe
        {
            get { return nextLock; }
            set { nextLock = value; }
        }

        /// <summary>
        /// Disposes every outlet and sets it to null. The null checks make a second call do
        /// nothing.
        /// </summary>
        private void UnregisterStore()
        {
            if (Actor != null)
            {
                Actor.Dispose();
                Actor = null;
            }

            if (ActorLabelHeight != null)
            {
                ActorLabelHeight.Dispose();
                ActorLabelHeight = null;
            }

            if (AttachmentHeight != null)
            {
                AttachmentHeight.Dispose();
                AttachmentHeight = null;
            }

            if (AttachmentImage != null)
            {
                AttachmentImage.Dispose();
                AttachmentImage = null;
            }

            if (BottomLineCurved != null)
            {
                BottomLineCurved.Dispose();
                BottomLineCurved = null;
            }

            if (Bubble != null)
            {
                Bubble.Dispose();
                Bubble = null;
            }

            if (BubbleLeading != null)
            {
                BubbleLeading.Dispose();
                BubbleLeading = null;
            }

            if (BubbleMinHeight != null)
            {
                BubbleMinHeight.Dispose();
                BubbleMinHeight = null;
            }

            if (BubbleToActor != null)
            {
                BubbleToActor.Dispose();
                BubbleToActor = null;
            }

            if (BubbleToBottom != null)
            {
                BubbleToBottom.Dispose();
                BubbleToBottom = null;
            }

            if (BubbleToView != null)
            {
                BubbleToView.Dispose();
                BubbleToView = null;
            }

            if (BubbleTrailing != null)
            {
                BubbleTrailing.Dispose();
                BubbleTrailing = null;
            }

            if (Date != null)
            {
                Date.Dispose();
                Date = null;
            }

            if (DateLabelHeight != null)
            {
                DateLabelHeight.Dispose();
                DateLabelHeight = null;
            }

            if (HideBox != null)
            {
                HideBox.Dispose();
                HideBox = null;
            }

            if (ImageLoading != null)
            {
                ImageLoading.Dispose();
                ImageLoading = null;
            }

            if (ImageLoadingLeading != null)
            {
                ImageLoadingLeading.Dispose();
                ImageLoadingLeading = null;
            }

            if (ImageLoadingTrailing != null)
            {
                ImageLoadingTrailing.Dispose();
                ImageLoadingTrailing = null;
            }

            if (LastReplyInThreadLine != null)
            {
                LastReplyInThreadLine.Dispose();
                LastReplyInThreadLine = null;
            }

            if (Message != null)
            {
                Message.Dispose();
                Message = null;
            }

            if (RepliedLabel != null)
            {
                RepliedLabel.Dispose();
                RepliedLabel = null;
            }

            if (RepliesTextHeight != null)
            {
                RepliesTextHeight.Dispose();
                RepliesTextHeight = null;
            }

            if (SpeechBubble != null)
            {
                SpeechBubble.Dispose();
                SpeechBubble = null;
            }

            if (ThreadOriginatorHeaderLine != null)
            {
                ThreadOriginatorHeaderLine.Dispose();
                ThreadOriginatorHeaderLine = null;
            }

            if (ThreadReplyLine != null)
            {
                ThreadReplyLine.Dispose();
                ThreadReplyLine = null;
            }

            if (TopLineFromMe != null)
            {
                TopLineFromMe.Dispose();
                TopLineFromMe = null;
            }

            if (FirstReplyFromMe != null)
            {
                FirstReplyFromMe.Dispose();
                FirstReplyFromMe = null;
            }

            if (HideBoxFromMe != null)
            {
                HideBoxFromMe.Dispose();
                HideBoxFromMe = null;
            }

            if (RepliesTextTrailing != null)
            {
                RepliesTextTrailing.Dispose();
                RepliesTextTrailing = null;
            }

            if (RepliesTextLeading != null)
            {
                RepliesTextLeading.Dispose();
                RepliesTextLeading = null;
            }
        }
    }
}
