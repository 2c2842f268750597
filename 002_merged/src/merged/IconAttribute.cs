using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using ObjCRuntime;
using AppKit;
using System.IO;
using CoreGraphics;
using System.Runtime.CompilerServices;

namespace merged
{
[Register ("SDKNagComparisonViewController")]
public sealed partial class IconAttribute : TextFileSet, DiskInvoker
{
    public static float variableHandle;
    public static float uriList;

    private NSButton actionButton;
    private string textPrefix;
    private QueueInvoker columnHighlight;
    #region Computed Properties
    private SolutionResolver dataSource;
    private SolutionResolver DataSource
    {
        get { return dataSource; }
        set { dataSource = value; }
    }

    private Action<ReferenceToken> columnAction;
    public Action<ReferenceToken> ColumnAction
    {
        private get { return columnAction; }
        set { columnAction = value; }
    }

    private ConditionScope<string> linkAction;
    public ConditionScope<string> LinkAction
    {
        private get { return linkAction; }
        set { linkAction = value; }
    }

    #endregion

    #region Constructors

    public IconAttribute (IntPtr a) : base (a)
    {
        QuoteConfig();
    }

    [Export ("initWithCoder:")]
    public IconAttribute (NSCoder a) : base (a)
    {
        QuoteConfig();
    }

    /// <summary>
    /// Loads the view from the nib named by this resource string. The other constructors are for
    /// instances that Cocoa creates itself.
    /// </summary>
    public IconAttribute () : base (WindowSite.FormatMenuItem (1705))
    {
        QuoteConfig();
    }

    void QuoteConfig()
    {
        // Take care of the initialization here.
    }

    #endregion

    //strongly typed window accessor
    public ProjectScope get_QuoteConfig()
    {
        return (ProjectScope)Window;
    }

    public override void AwakeFromNib() 
    {
        base.AwakeFromNib();

        var data = NSData.FromFile (NSBundle.MainBundle.PathForResource (WindowSite.FormatMenuItem (1535), WindowSite.FormatMenuItem (1562)));
        // Surrounds the bundled UTF-8 file between two strings. SavePage puts the result in front
        // of both the type text and the footer text.
        textPrefix = WindowSite.FormatMenuItem (1569) + (string)NSString.FromData (data, NSStringEncoding.UTF8) + WindowSite.FormatMenuItem (1616);

        DataSource = comparisonTable.DataSource as SolutionResolver;

        // Routes table, footer link and type link events to ColumnAction and LinkAction, and table
        // height changes to the scroller constraint.
        comparisonTable.add_FormatMenuItem(new Action<ReferenceToken>(QuoteConfig));
        lblFooter.add_ConnectLine(new Action<string>(QuoteConfig));
        lblType.add_ConnectLine(new Action<string>(ProcessFile));
        comparisonTable.add_FormatMenuItem(new Action<nfloat>(QuoteConfig));
    }

    /// <summary>
    /// Releases every outlet and sets it to null. The null checks make a repeated call harmless.
    /// </summary>
    void ProcessFile()
    {
        // Clean up any managed resources
        if (comparisonTable != null) {
            comparisonTable.Dispose();
            comparisonTable = null;
        }

        if (imgFooter != null) {
            imgFooter.Dispose();
            imgFooter = null;
        }

        if (imgPeople != null) {
            imgPeople.Dispose();
            imgPeople = null;
        }

        if (imgType != null) {
            imgType.Dispose();
            imgType = null;
        }

        if (lblCountdown != null) {
            lblCountdown.Dispose();
            lblCountdown = null;
        }

        if (lblFooter != null) {
            lblFooter.Dispose();
            lblFooter = null;
        }

        if (lblFooterHeightConstraint != null) {
            lblFooterHeightConstraint.Dispose();
            lblFooterHeightConstraint = null;
        }

        if (lblType != null) {
            lblType.Dispose();
            lblType = null;
        }

        if (lblTypeCount != null) {
            lblTypeCount.Dispose();
            lblTypeCount = null;
        }

        if (linkContact != null) {
            linkContact.Dispose();
            linkContact = null;
        }

        if (tableScroller != null) {
            tableScroller.Dispose();
            tableScroller = null;
        }

        if (tablescrollerheight != null) {
            tablescrollerheight.Dispose();
            tablescrollerheight = null;
        }

        if (viewBackground != null) {
            viewBackground.Dispose();
            viewBackground = null;
        }

        if (lblTypeTrailing != null) {
            lblTypeTrailing.Dispose();
            lblTypeTrailing = null;
        }
    }

    public void Close()
    {
        ExtractPlugin();
    }

    public void SavePage(DatabaseSite nagInfo)
    {
        NetworkToken.ExtractPlugin(() => {
            get_QuoteConfig().Title = nagInfo.viewTitle;
            // The second argument is false for both this label and the footer label.
            lblType.FormatMenuItem(textPrefix + nagInfo.nagTypeText, false);

            // The image view keeps its previous size after the image changes, so the frame is set
            // to the new image size by hand.
            imgFooter.Image = NSImage.FromStream(new MemoryStream(nagInfo.footerIcon));
            imgPeople.Image = NSImage.FromStream(new MemoryStream(nagInfo.peopleImage));

            // Two issues with this. One, is that if we hide a view or change the image, it will be the wrong size, so that
            // needs to be fixed ourselves. Second is that it seems to remember its last size so you can't expand it via constraints
            imgFooter.Frame = new CGRect (imgFooter.Frame.Location, imgFooter.Image.Size);

            ///////// action button
            ProcessFile(nagInfo);
            ///////// footer
            ChangeControl(nagInfo);

            ///////// table
            DataSource.set_FormatMenuItem(nagInfo);
            // Reloads only after the data source has been given the new nag data, otherwise the
            // old rows would be shown.
            comparisonTable.ReloadData();

            // Refresh autolayout constraints to fit the nag
            // Y-size is 450px at minimum, but may be enlarged by data
            get_QuoteConfig().SetFrame(new CGRect(get_QuoteConfig().Frame.Location, new CGSize(get_QuoteConfig().Frame.Width, 450)), true);

			// Make sure the origin of the content is in the right place
			get_QuoteConfig().ContentView.SetFrameOrigin(CGPoint.Empty);

			// Reset the vertical position of the people image
			imgPeople.FormatMenuItem((nfloat)0f);


            ///////// what we do depends on the nag & bottom style
            if (nagInfo.newNagDesign) {
                ent_hideCountdown:
                lblCountdown.Hidden = true;
            }

            // adaption of the four existing nags - the nag image and the looks are different, but all use the same controls
            if (nagInfo.topButton) {
                // normal nag with Close or Remind
                QuoteConfig(nagInfo);
            }

            // The footer label starts 137 points in from the left for the styles that have no
            // footer image to its left.
            nfloat margin = 137;

            switch (nagInfo.bottomStyleState) {
			// The footer label starts 10 points right of the footer image. The people image sits
			// 35 points from the right edge, and the label ends 10 points before it. For example,
			// a width of 800 and a 200-wide image put the image at x 565 and the label end at 555.
			case DatabaseSite.NodeTable.variableHandle:
                // Show Top/Footer/Bottom with images
                imgPeople.Hidden = false;

                imgFooter.FormatMenuItem(30);
                // footersplit lblToolbar.Left               
                ImageInvoker.ConnectLine(lblFooter, imgFooter.Frame.Right + 10);
                // peopleimage right
                imgPeople.ConnectLine(viewBackground.Frame.Width - imgPeople.Frame.Width - 35);
                // footersplit lblToolbar.Right
                lblFooter.CheckPage(imgPeople.Frame.Left - lblFooter.Frame.Left - 10);
                break;
            case DatabaseSite.NodeTable.uriList:
                // Show TopBottom Image
                imgPeople.Hidden = false;

                // footerheaderleft ---- lblToolbar.left
                ImageInvoker.ConnectLine(lblFooter, margin);
                imgPeople.ConnectLine(viewBackground.Frame.Width - imgPeople.Frame.Width - 35);
                // footersplit lblToolbar.Right
                lblFooter.CheckPage(imgPeople.Frame.Left - lblFooter.Frame.Left - 10);
                break;
            // Without an image the footer label stretches to 10 points from the right edge.
            case DatabaseSite.NodeTable.versionInstance:
                // Show Bottom
                lblFooter.CheckPage (viewBackground.Frame.Width - 10 - lblFooter.Frame.Left);  // footersplit lblToolbar.Right
                imgPeople.Hidden = true;
                break;
            case DatabaseSite.NodeTable.fontAvailable:
                // Show Top with image
                imgPeople.Hidden = true;
                // footersplit lblToolbar.Left
                ImageInvoker.ConnectLine(lblFooter, margin);
                // footersplit lblImgFooter.Left
                imgFooter.ConnectLine(viewBackground.Frame.Width - imgFooter.Frame.Width -75);
                // footersplit lblToolbar.Right
                lblFooter.CheckPage(imgFooter.Frame.Left - lblFooter.Frame.Left - 10);
                break;
            default:
                break;
            }

            if (nagInfo.newNagDesign) {
                //tabel column size with border              
                if (nagInfo.relevantCol.HasValue) {
                    // Highlights the table column given by relevantCol, only for the new design.
                    QuoteConfig((nint)nagInfo.relevantCol.Value);
                }
            }


            CheckPage();
        });
    }

    void QuoteConfig(ReferenceToken action)
    {
        ColumnAction (action);
    }

    void QuoteConfig(string action)
    {
        LinkAction(action);
    }

    void ProcessFile(string action)
    {
        LinkAction(action);
    }

    void QuoteConfig(nfloat height)
    {
        // Keeps the scroller height equal to the height the table reports, so all rows show
        // without scrolling.
        tablescrollerheight.Constant = height;
    }

    void QuoteConfig(DatabaseSite nagInfo)
    {
        // Runs only once for each instance. Later nags keep the first button's title and tag.
        if (actionButton != null)
            return;

        // Widens the trailing space by 170 points to make room for the 110-point button that is
        // placed 20 points right of the label.
        lblTypeTrailing.Constant += 170;
        lblType.LayoutSubtreeIfNeeded();

        actionButton = new NSButton(new CGRect(0, 0, 110, 40));
        actionButton.BezelStyle = NSBezelStyle.RegularSquare;
        actionButton.Title = nagInfo.topActionText;
        actionButton.Target = this;
        // The tag carries topAction, and ContinueButtonClicked reads it back.
        actionButton.Tag = (int)nagInfo.topAction;
        actionButton.Action = new Selector(WindowSite.FormatMenuItem(1633));
        actionButton.Enabled = true;

        // Place the button right of the type label, aligned to its top
        var frame = actionButton.Frame;
        frame.X = lblType.Frame.X + lblType.Frame.Width + 20;
        // Lines the button's top edge up with the label's top edge: label Y plus label height
        // minus button height.
        frame.Y = lblType.Frame.Y + lblType.Frame.Height - actionButton.Frame.Height;
        actionButton.Frame = frame;
        viewBackground.AddSubview(actionButton);
    }
        
    void ProcessFile(DatabaseSite nagInfo)
    {
        // Set the icon
        // Svg? Swap the provided icon with our representation, sized to the same size
        if (nagInfo.nagTypeIconSVG != null)
            imgType.Image = TextFileQueue.FormatMenuItem(nagInfo.nagTypeIconSVG, imgType.Image.Size);
        else imgType.Image = NSImage.FromStream(new MemoryStream(nagInfo.nagTypeIcon));  // Set the icon from byte[] data

        // Show the count only when there is one
        lblTypeCount.Hidden = nagInfo.nagTypeCount == null;
        lblTypeCount.ConnectLine(WindowSite.FormatMenuItem (1678), nagInfo.nagTypeCount.ToString());
    }

	public void ToggleDockingPane(bool displayNumbers, int? countDownNumber, bool[] tableEntriesState)
	{
        NetworkToken.ExtractPlugin(() => {
            // The outlets may already have been released, and then the update is skipped.
            if (lblCountdown == null)
                return;

            // Hide the countdown when there is no number
            lblCountdown.Hidden = countDownNumber == null;
            // While hidden the label still gets text, "0" when there is no number.
            lblCountdown.ConnectLine(WindowSite.FormatMenuItem(1746), countDownNumber.GetValueOrDefault().ToString());

			// change states of table entries
			comparisonTable.set_FormatMenuItem(tableEntriesState);
        });
    }

    private void ChangeControl(DatabaseSite nagInfo)
    {
        // Full width - changes the 450px frame by the old and new header height
        lblFooter.FormatMenuItem(textPrefix + nagInfo.footerText, false);
        // The constraint takes the label's measured height, so the footer grows with its text.
        lblFooterHeightConstraint.Constant = lblFooter.fhh();
    }

    private void QuoteConfig(nint currentColumn)
    {

        // Only one highlight exists at a time, and the old one is removed before a new one is
        // added.
        if (columnHighlight != null) {
            columnHighlight.RemoveFromSuperview();
        }

        // Get the position for the line
        // Always add the x-pos of the view we are adding it to
        var cols = comparisonTable.TableColumns ();
        var scroll = comparisonTable.EnclosingScrollView;
        nfloat xPos = 0;
        // Adds the widths plus spacing of columns 0 to currentColumn, so the highlight covers
        // column currentColumn+1. For example, widths 200 and 150 with spacing 3 and currentColumn
        // 0 give x = 203 plus the scroll view's left edge. currentColumn+1 must be a valid column
        // index.
        for (int i = 0; i < currentColumn + 1; i++) {
            xPos += cols [i].Width + comparisonTable.IntercellSpacing.Width;
        }
        xPos += scroll.Frame.Left;

        nfloat yPos = scroll.Frame.Top;
        nfloat width = cols [currentColumn + 1].Width;
        nfloat height = scroll.Frame.Height;

        columnHighlight = new QueueInvoker (new CoreGraphics.CGRect (xPos, yPos, width, height));
        viewBackground.AddSubview (columnHighlight);

        // Don't update the frame, we don't want to flash the whole screen causing the table to show empty first and then scroll
        columnHighlight.set_FormatMenuItem (comparisonTable.Delegate.GetRowHeight (comparisonTable, 0));
    }

    [Action ("ContinueButtonClicked:")]
    void QuoteConfig(NSObject sender) {
        // The button's tag holds the action value that was set when the button was created.
        var actionToken = (ReferenceToken)(int)(sender as NSButton).Tag;
        ColumnAction (actionToken);
    }
}
}
