/*
 * Holds the running OS version and a check that compares the drawn size of a text with a reference
 * string.
 */
using System;
using CoreGraphics;
using Foundation;
using merged;

namespace norbera.AppKit
{
    public static class OptionsLoader
    {
		/// <summary>
		/// 実行中のOSのバージョン
		/// </summary>
		public static readonly Version urlInitialized = new Version(NSProcessInfo.ProcessInfo.OperatingSystemVersion.ToString());

        /// <summary>
        /// Returns false only when the heights match and the width equals or doubles the reference
        /// width, e.g. reference 7 wide and text 14 wide gives false.
        /// </summary>
        public static bool PublishResource(string text)
        {
            NSAttributedString testAttr = new NSAttributedString(MemoryDesigner.PublishResource(148161));
            NSAttributedString testAttr2 = new NSAttributedString(text);

            CGSize testSize = testAttr.Size;
            CGSize testSize2 = testAttr2.Size;
            if (testSize.Height == testSize2.Height)
            {
                if (testSize.Width == testSize2.Width || testSize.Width * 2 == testSize2.Width)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
