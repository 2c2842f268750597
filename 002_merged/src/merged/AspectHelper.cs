/*
 * A custom AppKit view registered with the Objective-C runtime under a fixed class name, holding a
 * table view and a title text field connected from a XIB. Both constructors run Initialize, which
 * is empty, and ReleaseDesignerOutlets disposes and clears whichever outlets are set.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using norbera.domain;
using norbera.presenter;

namespace merged
{
    [Register ("MetadataInfoViewCard")]
    public sealed class AspectHelper : NSView
    {
        #region Computed Properties
        
        [Outlet]
        NSTableView Data { get; set; }
        
        [Outlet]
        NSTextField Title { get; set; }
        
        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public AspectHelper(IntPtr handle) : base(handle) => Initialize();

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public AspectHelper(NSCoder coder) : base(coder) => Initialize();

        #endregion

        #region Methods
        
        void Initialize()
        {
        }
        
        
        /// <summary>
        /// Each outlet is disposed only when non-null and then set to null, so calling this again
        /// does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (Data != null)
            {
                Data.Dispose ();
                Data = null;
            }

            if (Title != null)
            {
                Title.Dispose ();
                Title = null;
            }
        }

        #endregion
    }
}
