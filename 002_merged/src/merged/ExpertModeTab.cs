/*
 * Defines an AppKit view that native code can create either from an existing native object or from
 * an archive, and both construction paths run one shared setup method.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Mono.Data.Sqlite;
using Mivoza.Pdf.Forms;

using EVDANOR;
using Newtonsoft.Json;

using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;

using System.IO.Compression;

namespace merged
{
	/// <summary>
	/// Exposes the class to the Objective-C runtime under this name, so nib or storyboard files can
	/// instantiate it.
	/// </summary>
	[Register ("ExpertModeTab")]
	public sealed class ExpertModeTab : NSView
	{
        public ExpertModeTab(IntPtr handle) : base(handle) {
            Initialize();
        }

        /// <summary>
        /// Runs when the view is unarchived, such as when a nib or storyboard loads it.
        /// </summary>
        [Export("initWithCoder:")]
		public ExpertModeTab(NSCoder coder) : base(coder) 
		{
			Initialize ();
		}

		/// <summary>
		/// Holds no setup yet, but any setup added here runs on both construction paths.
		/// </summary>
		void Initialize()
		{ }
    }
}
