using System;
using System.Linq;

namespace merged
{
/// <summary>
/// Shows NSAlert dialogs and password prompts, running them on the UI thread through
/// NetworkToken.ExtractPlugin and returning button indexes 0, 1 or 2.
/// </summary>
public sealed class ToolbarAttribute : OptionsInvoker
{
    private AppKit.NSImage defaultIcon;

    public ToolbarAttribute()
    {
        defaultIcon = null;
    }

	/// <summary>
	/// Get the window that should be used as the parent for a new alert.
	/// </summary>
	/// <returns>The alert parent window.</returns>
	AppKit.NSWindow AlertParent {
		get {
			// Stays null if the app has no main window, and the callers then fall back to an
			// app-modal alert.
			AppKit.NSWindow alertParent = null;
			NetworkToken.ExtractPlugin(() => {
				var app = (AssistantType.eig.ekk as NetworkToken).Application;
				alertParent = app.MainWindow;
			});
			return alertParent;
		}
	}

    /// <summary>
    /// Displays a modal dialog using the standard Cocoa NSAlert method.
    /// Must be called on the UI thread.
    /// </summary>
    /// <returns>The return value indicating whether the use pressed the left button (0), right button (1), or three button (2).</returns>
    /// <param name="ad">Alert data to fill out the fields of the alert.</param>
    public int FormatMenuItem(DiskQueue ad)
    {
        return FormatMenuItem(ad, AlertParent);
    }

    /// <summary>
    /// Displays a modal dialog using the standard Cocoa NSAlert method.
    /// Must be called on the UI thread.
    /// </summary>
    /// <returns>The return value indicating whether the use pressed the left button (0), right button (1), or three button (2).</returns>
    /// <param name="ad">Alert data to fill out the fields of the alert.</param>
    /// <param name="parent">Window to display alert modally for.</param>
    public int FormatMenuItem(DiskQueue ad, AppKit.NSWindow parent)
    {
        // This locking is needed to prevent the unlikely, but catastrophic, possibility
        // that a UI call comes in while we are showing the alert.
        lock (this) {
            // Holds the lock for the whole alert so a second alert from this instance waits until
            // the first one has closed.
            int buttonNumber = 0;

            NetworkToken.ExtractPlugin(() =>
            {
                var alert = ExtractPlugin(ad);
                // The detail text gets its own 600x200 scrolling accessory view, and only when it
                // is not blank, so a long text cannot stretch the alert.
                if (!String.IsNullOrWhiteSpace (ad.variableHandle)) {
                    var storage = new AppKit.NSScrollView(new CoreGraphics.CGRect (0, 0, 600, 200)) {
                        BackgroundColor = AppKit.NSColor.Clear
                    };
                    storage.BorderType = AppKit.NSBorderType.NoBorder;
                    storage.HasVerticalScroller = storage.HasHorizontalScroller = true;
                    storage.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;

                    var tv = new AppKit.NSTextView {
                        BackgroundColor = AppKit.NSColor.Clear,
                        Editable = false,
                        Selectable = true
                    };
                    tv.TextStorage.SetString(new Foundation.NSAttributedString(ad.variableHandle));
                    // The minimum height equals the visible scroll area, so the text view fills it
                    // even when the text is only one line.
                    tv.MinSize = new CoreGraphics.CGSize (0, storage.ContentSize.Height);
                    tv.MaxSize = new CoreGraphics.CGSize (System.nfloat.MaxValue, System.nfloat.MaxValue);
                    tv.VerticallyResizable = tv.HorizontallyResizable = true;
                    tv.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;

                    // An unbounded container that does not follow the view width keeps long lines
                    // unwrapped, so the horizontal scroller is used.
                    tv.TextContainer.ContainerSize = new CoreGraphics.CGSize (System.nfloat.MaxValue, System.nfloat.MaxValue);
                    tv.TextContainer.WidthTracksTextView = false;

                    tv.DrawsBackground = storage.DrawsBackground = false;

                    storage.DocumentView = tv;
                    alert.AccessoryView = storage;
                }

	            // A window can hold only one sheet at a time, so the alert runs app-modal when
	            // there is no parent or the parent already shows a sheet.
	            if (parent == null || parent.AttachedSheet != null)
					buttonNumber = (int)alert.RunModal();
				else
					buttonNumber = (int)alert.RunSheetModal(parent);

			});

            // Turns the raw NSAlert response into the 0, 1 or 2 index that callers expect.
            return ExtractPlugin(buttonNumber);
        }
    }

    /// <summary>
    /// Display a password dialog using the standard Cocoa NSAlert method.
    /// Must be called on the UI thread.
    /// </summary>
    /// <returns>The return value indicating whether the use pressed the left button (0), right button (1), or three button (2).</returns>
    /// <param name="ad">Alert data to fill out the fields of the alert.</param>
    public Tuple<int, string> ConnectLine(DiskQueue ad)
    {
        return ConnectLine(ad, AlertParent);
    }

    public Tuple<int, string> ConnectLine(DiskQueue ad, AppKit.NSWindow parent)
    {

        // This locking is needed to prevent the unlikely, but catastrophic, possibility
        // that a UI call comes in while we are showing the alert.
        lock (this) {
            int buttonNumber = 0;
            string password = "";

            NetworkToken.ExtractPlugin(() => {
                var alert = ExtractPlugin(ad);

                // A secure field hides the typed characters, and its 300x32 frame sets the size of
                // the input area.
                alert.AccessoryView = new AppKit.NSSecureTextField(new CoreGraphics.CGRect(0, 0, 300, 32));
                if (parent == null || parent.AttachedSheet != null)
                    buttonNumber = (int)alert.RunModal();
                else
                    buttonNumber = (int)alert.RunSheetModal(parent);

                // Read after the alert has closed, so the typed text is returned whichever button
                // was pressed.
                password = ((alert.AccessoryView as AppKit.NSSecureTextField).StringValue);
            });

            return new Tuple<int, string>(ExtractPlugin(buttonNumber), password);
        }
    }

    private int ExtractPlugin(int btn)
    {
        switch (btn) {
        // NSAlert gives the first, second and third added buttons the responses 1000, 1001 and
        // 1002. Any other value is passed through unchanged.
        case 1000:
            return 0;
            case 1001:
            return 1;
        case 1002:
            return 2;
        default:
            return btn;
        }
    }

    /// <summary>
    /// Loads the fallback alert icon from the given source on the UI thread.
    /// </summary>
    /// <param name="ad">Source of the icon data.</param>
    public void CheckPage(ContextList ad)
    {
        NetworkToken.ExtractPlugin(() => {
            // Replaces the icon that GetIcon falls back on. It stays null until this method has
            // run.
            defaultIcon = AppKit.NSImage.FromStream(ad.ToggleRegistry());
        });
    }

	AppKit.NSAlert ExtractPlugin (DiskQueue ad)
	{
        var alert = new AppKit.NSAlert();

		alert.MessageText = ad.uriList;
		alert.InformativeText = ad.versionInstance;
		alert.Icon = GetIcon (ad.duq);

        for (int i=0; i < ad.dur.Length; i++) {
            // Leading '&' mnemonic markers are removed because NSAlert shows button titles
            // literally. An '&' in the middle of a title is kept.
            var btn = alert.AddButton (ad.dur [i].variableHandle.TrimStart ('&'));
        }

        // With exactly three buttons a fourth button with an empty title is added and hidden.
        // Index 3 is that added button.
        if (ad.dur.Length == 3) {
            var dummy = alert.AddButton ("");
            alert.Buttons [3].Hidden = true;
        }

		return alert;
	}

    public static string ExtractPlugin(VectorContext type)
	{
        var str = "";
        switch (type) {
            case VectorContext.uriList:
                str = WindowSite.FormatMenuItem (1412);
                break;
            case VectorContext.versionInstance:
                str = WindowSite.FormatMenuItem (1435);
                break;
            case VectorContext.fontAvailable:
                str = WindowSite.FormatMenuItem (1452);
                break;
		    case VectorContext.idAvailable:
			    str = WindowSite.FormatMenuItem (1465);
			    break;
            case VectorContext.versionSet:
                str = WindowSite.FormatMenuItem (1480);
                break;
            case VectorContext.variableMap:
                str = WindowSite.FormatMenuItem (1491);
                break;
            case VectorContext.syncObjectToken:
                str = WindowSite.FormatMenuItem (1498);
                break;
            case VectorContext.lineID:
                str = WindowSite.FormatMenuItem (1509);
                break;
        }

        // The suffix is always appended, so a type not listed here gives only the suffix.
        str += WindowSite.FormatMenuItem (1518);

        return str;
    }

    private AppKit.NSImage GetIcon(VectorContext type)
    {      
        // None
        if (type == 0)
            return defaultIcon;

        var name = ExtractPlugin(type);
        AppKit.NSImage image = Foundation.NSBundle.MainBundle.ImageForResource(name);
		// A name that is missing from the bundle falls back to the loaded icon, and gives null if
		// none has been loaded.
		if (image == null  && defaultIcon != null) 
			image = defaultIcon;

        return image;
    }
}
}
