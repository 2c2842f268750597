/*
 * Turns the link attributes in a text view's storage into clickable, optionally hover-underlined
 * regions. DisposePackage must run after the text is set: it scans the storage for link attributes
 * and splits each link into one Selection per laid-out line. ResetCursorRects gives those
 * rectangles a pointing-hand cursor. MouseMoved and MouseExited keep hoveredLinks and the
 * underline in step with the pointer. MouseUp passes the URL of the first link under the click to
 * the managerAvailable callback.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using AppKit;

namespace merged
{
    public class ResourceService : NSTextView
    {
        /// <summary>
        /// One line-sized piece of a link: a link that wraps is stored as several Selections with
        /// the same Url, so each gets a tight rectangle for hit testing instead of one box covering
        /// both lines.
        /// </summary>
        sealed class Selection
        {
            public readonly string Url;
            public readonly NSRange Range;
            public Selection (NSRange range, string url)
            {
                Url = url;
                Range = range;
            }
            public CGRect GetSelectionRect (ResourceService textView)
            {
                return GetSelectionRect (Range, textView);
            }
            /// <summary>
            /// Static form, so GetLineRanges can measure a range before any Selection exists; the
            /// rectangle is in text container coordinates.
            /// </summary>
            public static CGRect GetSelectionRect (NSRange range, ResourceService textView)
            {
                return textView.LayoutManager.BoundingRectForGlyphRange (range, textView.TextContainer);
            }
        }

        /// <summary>
        /// Empty until DisposePackage runs, so until then there are no link cursor rects, hover
        /// underlines or click callbacks.
        /// </summary>
        List<Selection> links;
        bool highlightOnMouseOver;

        /// <summary>
        /// The pieces of links that are currently underlined, always a subset of links; membership
        /// is by reference because Selection does not override equality.
        /// </summary>
        List<Selection> hoveredLinks;

        public ResourceService (IntPtr handle) : base (handle)
        {
            links = new List<Selection> ();
            hoveredLinks = new List<Selection> ();
            // A no-op default lets MouseUp invoke the event without a null check before
            // AttachClient is called.
            managerAvailable = url => { };
            SetupLinkAttributes ();
        }

        // when loaded from storyboard
        [Export ("initWithCoder:")]
        public ResourceService (NSCoder coder) : base (coder)
        {
            links = new List<Selection> ();
            hoveredLinks = new List<Selection> ();
            managerAvailable = url => { };
            SetupLinkAttributes ();
        }

        public ResourceService ()
        {
            links = new List<Selection> ();
            hoveredLinks = new List<Selection> ();
            managerAvailable = url => { };
            SetupLinkAttributes ();
        }

        // for changing cursor when hovering on a link.
        void SetupLinkAttributes ()
        {
            LinkTextAttributes = new NSDictionary (
                NSStringAttributeKey.Cursor, NSCursor.PointingHandCursor
            );
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }

        /// <summary>
        /// Maps every character of the storage to glyphs and returns the height of their bounding
        /// rectangle, i.e. the laid-out height of the whole text; empty storage gives an empty
        /// glyph range.
        /// </summary>
        public nfloat UpdateMethod ()
        {
            NSRange a;
            return LayoutManager.BoundingRectForGlyphRange (LayoutManager.GlyphRangeForCharacterRange (new NSRange (0, TextStorage.Length), out a), TextContainer).Height;
        }

        public override void ResetCursorRects ()
        {
            base.ResetCursorRects ();
            AddLinkCursorRects ();
        }

        /// <summary>
        /// Registers one cursor rect per line piece, so the hand cursor covers only the text of
        /// each line rather than a box spanning wrapped lines.
        /// </summary>
        void AddLinkCursorRects ()
        {
            foreach (var link in links) {
                AddCursorRect (
                    link.GetSelectionRect (this),
                    NSCursor.PointingHandCursor
                );
            }
        }

        /// <summary>
        /// a must be stored before CollectLinks runs, because CollectLinks reads
        /// highlightOnMouseOver to decide whether to strip underlines.
        /// </summary>
        protected void DisposePackage (bool a, bool b)
        {
            highlightOnMouseOver = a;
            links = CollectLinks (b);
        }

        /// <summary>
        /// Walks the Link attribute over the whole storage; runs without a value are skipped, and
        /// each linked run becomes one Selection per line using the value's string form as Url.
        /// With hovering enabled, any underline on a link is removed so it only appears on hover.
        /// </summary>
        List<Selection> CollectLinks (bool clearLinkAttributes)
        {
            var found = new List<Selection> ();
            var all = new NSRange (0, TextStorage.Length);
            TextStorage.EnumerateAttribute (NSStringAttributeKey.Link, all, NSAttributedStringEnumeration.None, (NSObject value, NSRange range, ref bool stop) => {
                if (value != null) {
                    foreach (var lineRange in GetLineRanges (range))
                        found.Add (new Selection (lineRange, value.ToString ()));
                    if (highlightOnMouseOver) {
                        NSRange actualRange;
                        SetUnderline (LayoutManager.GetGlyphRange (range, out actualRange), false);
                    }
                }
            });
            // Replacing LinkTextAttributes with an empty dictionary drops the pointing-hand
            // attributes set in SetupLinkAttributes.
            if (clearLinkAttributes) {
                LinkTextAttributes = new NSDictionary ();
            } 
            return found;
        }

        /// <summary>
        /// Splits a link range into single-line glyph ranges by shrinking the remaining range one
        /// unit at a time until its bounding rect is one line tall. Example: a 30-character link
        /// that wraps after 18 is two lines tall at length 30, shrinks to length 18, yields 0..18,
        /// then repeats on 18..30.
        /// </summary>
        IEnumerable<NSRange> GetLineRanges (NSRange a)
        {
            var end = a.Location + a.Length;
            var remaining = new NSRange (a.Location, a.Length);

            NSRange actualRange;
            // the height of a single line, measured on the first character
            var height = Selection.GetSelectionRect (LayoutManager.GetGlyphRange (new NSRange (remaining.Location, 1), out actualRange), this).Height;

            while (true) {
                var lineRange = LayoutManager.GetGlyphRange (remaining, out actualRange);
                // A height equal to that of the first character means the range fits on one line.
                if (Selection.GetSelectionRect (lineRange, this).Height == height) {
                    yield return lineRange;
                    var next = remaining.Location + remaining.Length;
                    if (next == end)
                        yield break;
                    remaining = new NSRange (next, end - next);
                    // Re-measured for each new line, because lines can differ in height.
                    height = Selection.GetSelectionRect (LayoutManager.GetGlyphRange (new NSRange (remaining.Location, 1), out actualRange), this).Height;
                } else {
                    // trim trailing line(s)
                    remaining.Length -= 1;
                }
            }
        }

        public override void MouseExited (NSEvent theEvent)
        {
            base.MouseExited (theEvent);

            //We clear the underline when the pointer leaves the TextView
            foreach (var entry in hoveredLinks.ToArray ()) {
                // The loop runs over an array copy, so removing entries here does not modify the
                // list under an active enumerator.
                SetUnderline (entry.Range, false);
                bool dd = hoveredLinks.Remove (entry);
            } 

        }

        public override void MouseMoved (NSEvent theEvent)
        {
            base.MouseMoved (theEvent);

            if (!highlightOnMouseOver)
                return;

            // A null view means the event's window coordinates are converted into this view's
            // coordinates.
            var pointInView = ConvertPointFromView (theEvent.LocationInWindow, null);

            // clear links that will not be hovered anymore
            foreach (var entry in hoveredLinks.ToArray ()) {
                // Pieces the pointer has left are un-underlined first, so only the piece under the
                // pointer keeps the underline.
                if (!entry.GetSelectionRect (this).Contains (pointInView)) {
                    SetUnderline (entry.Range, false);
                    bool dd = hoveredLinks.Remove (entry);
                }
            }

            // Outside the view's bounds nothing new is highlighted, though the clearing above
            // still runs.
            if (Bounds.Contains (pointInView)) {            
                // determine newly hovered links
                foreach (var link in links) {
                    // test if the rect contains the point
                    if (link.GetSelectionRect (this).Contains (pointInView)) {
                        // Each line piece is tested separately, so hovering one line of a wrapped
                        // link underlines only that line.
                        if (!hoveredLinks.Contains (link)) { // if not already highlighted
                            hoveredLinks.Add (link);
                            SetUnderline (link.Range, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits TextStorage directly and casts it to NSMutableAttributedString, which throws if
        /// the storage is not mutable; the value 1 is a single underline.
        /// </summary>
        void SetUnderline (NSRange a, bool b)
        {
            if (b) {
                ((NSMutableAttributedString)TextStorage).AddAttribute (NSStringAttributeKey.UnderlineStyle, NSNumber.FromLong (1), a);
            } else {
                ((NSMutableAttributedString)TextStorage).RemoveAttribute (NSStringAttributeKey.UnderlineStyle, a);
            }
        }

        public event Action<string> managerAvailable;

        /// <summary>
        /// Assignment replaces every handler previously added to the event, leaving only a.
        /// </summary>
        public void AttachClient (Action<string> a)
        {
            managerAvailable = a;
        }

        /// <summary>
        /// This method works like a click event after the Mouse is up. It compares the Point **clickedPoint** to every link rectangle
        /// and determines the one clicked
        /// </summary>
        public override void MouseUp (NSEvent theEvent)
        {
            base.MouseUp (theEvent);
            /// <summary>
            /// Get the point where the user has clicked inside our TextView
            /// </summary>
            var clickedPoint = ConvertPointFromView (theEvent.LocationInWindow, null);

            /// <summary>
            /// Compare if the clicked point is inside the bounds of the textView
            /// </summary>
            if (Bounds.Contains (clickedPoint)) {
                /// <summary>
                /// lookup which link  (if any) has been clicked
                /// </summary>
                foreach (var link in links) {
                    // Only the first matching piece fires; break prevents a second callback where
                    // rectangles overlap.
                    if (link.GetSelectionRect (this).Contains (clickedPoint)) {
                        managerAvailable (link.Url);
                        break;
                    }
                } 
            } 
        } 

        /// <summary>
        /// Empty so the base link-click handling does not run; clicks are handled only in MouseUp.
        /// </summary>
        public override void ClickedOnLink (NSObject link, nuint charIndex)
        {
        }

    } 
}
