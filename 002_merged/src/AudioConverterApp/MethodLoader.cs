/*
 * Fills row controls (image, title, link) and a footer link from data entries. RemoveDomain must
 * run first, because it stores the controls and picks the fonts that the other two methods read.
 * Called earlier, those methods hit null fields. Each fill method builds its text first and hands
 * the control updates to OptionsOptions.ToggleRegistry as a closure.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using merged;

namespace AudioConverterApp
{
    public sealed class MethodLoader : PluginTable
	{
        List<(NSImageView, NSTextField, NetworkCollection)> rows;
        NetworkCollection footerLink;
        
        NSFont linkFont;
        NSFont smallLinkFont;

        public MethodLoader()
        {
        }

        public void RemoveDomain(List<(NSImageView, NSTextField, NetworkCollection)> rowControls, NetworkCollection footer)
        {
            rows = rowControls;
            footerLink = footer;
            // Light fonts are used only when lockCollection is at least the version parsed from
            // this string, and new Version throws if the string cannot be parsed.
            if (StubSet.lockCollection >= new Version(PartitionFactory.ToggleRegistry(151208)))
            {
                linkFont = NSFont.SystemFontOfSize(NSFont.SystemFontSizeForControlSize(NSControlSize.Regular), NSFontWeight.Light);
                smallLinkFont = NSFont.SystemFontOfSize(10, NSFontWeight.Light);
            }
            else
            {
                linkFont = NSFont.SystemFontOfSize(NSFont.SystemFontSizeForControlSize(NSControlSize.Regular));
                smallLinkFont = NSFont.SystemFontOfSize(10);
            }
        }

        /// <summary>
        /// The index must be within the bounds of rows. The link shows the shared prefix plus
        /// cancelHandle and calls bbt on the entry when clicked.
        /// </summary>
        public void ToggleRegistry(SolutionList entry, int index)
        {
            var imageView = this.rows[index].Item1;
            var item = entry;
            var titleField = this.rows[index].Item2;
            var link = this.rows[index].Item3;
            var linkText = NetworkCollection.BuildDisk(true, false, true, PartitionFactory.ToggleRegistry(758)) + item.cancelHandle;
            OptionsOptions.ToggleRegistry(() => 
            {
                imageView.Image = MenuSet.ToggleRegistry(item.userDataList, new CGSize(42, 42));
                titleField.StringValue = item.lockCollection;
                link.ToggleRegistry(linkText, true, linkFont);
                link.RemoveDomain(clicked => { item.bbt(); });
            });
        }

        public void BuildDisk(string text, Action onClick)
        {
            // Unlike row links, this prefix is built with its second flag set, and it uses the
            // 10-point font.
            var footerText = NetworkCollection.BuildDisk(true, true, true, PartitionFactory.ToggleRegistry(758)) + text;
            OptionsOptions.ToggleRegistry(() =>
            {
                footerLink.ToggleRegistry(footerText, true, smallLinkFont);
                footerLink.RemoveDomain(clicked => { onClick(); });
            });
        }
    }
}
