/*
 * Defines a window class registered with the Objective-C runtime as MainWindow. It can be built
 * from a native handle or from a coder, and its outlet property places a view on the right side of
 * the title bar.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using ImageIO;
using Foundation;
using System.CodeDom.Compiler;

using Newtonsoft.Json;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;

namespace merged
{
    [Register("MainWindow")]
    public sealed class ActivatorHelper : NSWindow 
    {
        private NSView accessoryView;

	    /// <summary>
	    /// Lets the runtime wrap an existing native window object.
	    /// </summary>
	    public ActivatorHelper (IntPtr handle) : base (handle)
	    {
            
        }

        [Export("initWithCoder:")]
        public ActivatorHelper (NSCoder coder) : base (coder)
        {
            
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            
        }

        [Outlet]
        public NSView AccessoryView
        {
            get => accessoryView;
            set
            {
                accessoryView = value;
                
                // Only the first assignment creates a right-aligned accessory controller. Later
                // assignments swap the view on controller 0, so setting it again does not add more
                // controllers.
                if (TitlebarAccessoryViewControllers.Length == 0)
                {
					NSTitlebarAccessoryViewController accessoryViewController = new NSTitlebarAccessoryViewController
					{
						LayoutAttribute = NSLayoutAttribute.Right,
						View = value
					};
					AddTitlebarAccessoryViewController(accessoryViewController);
                }
                else
                {
                    TitlebarAccessoryViewControllers[0].View = value;
                }
            }
        }
    }
}
