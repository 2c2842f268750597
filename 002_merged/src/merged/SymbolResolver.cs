using System;

using AppKit;
using CoreGraphics;
using Foundation;
using norbera.presenter;

namespace merged
{
    /// <summary>
    /// Written from its callers: one card of the metadata view (StubContext): the category's name
    /// as its header (25 points), then a line a row (19 points each), "name: value".
    /// </summary>
    [Register("MetadataInfoViewCardController")]
    public sealed class SymbolResolver : NSCollectionViewItem
    {
        public SymbolResolver()
        {
        }

        public SymbolResolver(IntPtr handle) : base(handle)
        {
        }

        public void UncheckQueue(DetailsCategory category)
        {
            var card = new NSView();
            var header = NSTextField.CreateLabel(category.Name);
            header.Frame = new CGRect(0, 0, 300, 25);
            card.AddSubview(header);
            nfloat top = 25;
            foreach (var row in category)
            {
                var line = NSTextField.CreateLabel(row.Key + ": " + (row.Value.Value ?? ""));
                line.Frame = new CGRect(0, top, 300, 19);
                card.AddSubview(line);
                top += 19;
            }
            View = card;
        }
    }
}
