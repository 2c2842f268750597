/*
 * Table cell that shows one ObservableDetailVM as attributed text in its Data text view. BuildDisk
 * hands the item to an ActivityManager, which calls OnValueChanged when the item changes, but only
 * once AwakeFromNib has activated it. OnValueChanged uses grey placeholder text for three FileInfo
 * values, a separate font for ProcessSettings values and plain text otherwise, then appends an
 * optional link that runs the item's Action when clicked.
 */
using System;
using Foundation;
using AppKit;
using norbera.presenter;
using System.Linq;

namespace merged
{
    [Register ("MetadataInfoViewCardItem")]
    public sealed class TextFileStream : NSTableCellView
    {
		Bitmap data;

		/// <summary>
		/// Observes only the item itself; since table cells are reused, BuildDisk moves the
		/// handlers from the previous item to the new one.
		/// </summary>
		ActivityManager<ObservableDetailVM> valueObserver;
        #region Constructors

        // Called when created from unmanaged code
        public TextFileStream (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public TextFileStream (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize()
        {
			valueObserver = new ActivityManager<ObservableDetailVM> (OnValueChanged);
        }

        [Outlet]
        public Bitmap Data
        {
            get { return data; }
            set { data = value; }
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
			valueObserver.ToggleRegistry ();
		}

        void OnValueChanged(ObservableDetailVM value)
        {
            var text = new NSMutableAttributedString ("");
			var descriptionColor = NSColor.FromRgba (136, 136, 136, 136);
            var font = NSFont.SystemFontOfSize (NSFont.SystemFontSizeForControlSize (NSControlSize.Regular));
            // Only these three FileInfo values get placeholder text in descriptionColor; any other
            // value is shown through its ToString.
            if (value.Value == FileInfo.userDataList)
			{
				text.Append(new NSAttributedString(PartitionFactory.ToggleRegistry(17466), new NSDictionary (NSStringAttributeKey.ForegroundColor, descriptionColor, NSStringAttributeKey.Font, font)));
			}
			else if (value.Value == FileInfo.lockCollection)
			{
				text.Append(new NSAttributedString(PartitionFactory.ToggleRegistry(6053), new NSDictionary (NSStringAttributeKey.ForegroundColor, descriptionColor, NSStringAttributeKey.Font, font)));
			}
			else if (value.Value == FileInfo.cancelHandle)
			{
				text.Append(new NSAttributedString(PartitionFactory.ToggleRegistry(151692), new NSDictionary (NSStringAttributeKey.ForegroundColor, descriptionColor, NSStringAttributeKey.Font, font)));
			}
            else if (value.Value is ProcessSettings)
            {
                var yahooFont = NSFont.FromFontName(PartitionFactory.ToggleRegistry(151699), NSFont.SystemFontSizeForControlSize(NSControlSize.Regular));
                text.Append(new NSAttributedString(value.Value.ToString(), new NSDictionary (NSStringAttributeKey.Font, yahooFont)));
            }
            else
            {
                text.Append(new NSAttributedString(value.Value.ToString(), new NSDictionary (NSStringAttributeKey.Font, font)));
            }
			// The link is added only when an Action exists; a null ActionText gives an empty link
			// text.
			if (value.Action != null)
			{
				text.Append(new NSAttributedString(PartitionFactory.ToggleRegistry(151710)));
				var action = new NSAttributedString(value.ActionText ?? "", new NSDictionary(NSStringAttributeKey.Link, new NSString(PartitionFactory.ToggleRegistry(151717)), NSStringAttributeKey.ForegroundColor, TreeNodeDesigner.lockCollection, NSStringAttributeKey.Font, font));
				text.Append(action);
			}
			((NSMutableAttributedString)Data.TextStorage).SetString (text);
            Data.lockCollection = value.Action;
            Data.RemoveDomain();
        }

        public void BuildDisk(ObservableDetailVM value)
        {
			valueObserver.ToggleRegistry(value);
        }
        #endregion
    }
}
