/*
 * A registered control that shows a status taken from OutlineAttribute.exCount. The status sets
 * its text, enabled state, text colour and two optional subviews. The path text comes from a
 * DirectoryFactory through PathSet.CloseConfig.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
    [Register(("ActionLink"))]
    public sealed class FormProvider : StoreContext
    {
    	/// <summary>
    	/// This is true while rootAddress is animating, so each state change calls StartAnimation
    	/// or StopAnimation only once.
    	/// </summary>
    	private bool outputEnabled;
    	public NSProgressIndicator rootAddress;
    	public NSImageView userDataLength;
    	#region Constructors
    	public FormProvider (IntPtr handle) : base (handle)
    	{
    		DisposePackage ();
    	}

    	[Export("initWithCoder:")]
    	public FormProvider (NSCoder coder) : base (coder)
    	{
    		DisposePackage ();
    	}

    	public FormProvider ()
    	{
    		DisposePackage ();
    	}

    	[Export("initWithFrame:")]
    	public FormProvider (CGRect frameRect) : base (frameRect)
    	{
    		DisposePackage ();
    	}
    	#endregion

    	private void DisposePackage ()
    	{
    	}
	
	
		public void CloseConfig(OutlineAttribute a, DirectoryFactory b)
		{
			FreeDevice();
			var path=PathSet.CloseConfig(b).urlInitialized;
			if(userDataLength!=null)
				userDataLength.Hidden=a.exCount!=-4;
			// The spinner is stopped on every call and restarted below only for exCount -2.
			if (rootAddress != null && outputEnabled) {
				rootAddress.StopAnimation (this);
				outputEnabled = false;
			}
			string message;
			if (a.exCount == -2)
			{
				Enabled = true;
				message = path;
				if (rootAddress != null && !outputEnabled) {
					rootAddress.StartAnimation (this);
					outputEnabled = true;
				}
			}
			else if (a.exCount == -4)
			{
				Enabled = true;
				message = strings_Default.NotAuthorizedText;
			}
			else if (a.exCount == 0)
			{
				Enabled = false;
				message = strings_Default.UncheckEditor_locales_app_en_json_Add3;
				TextColor = NSColor.DisabledControlText;
			}
			else
			{
				Enabled = true;
				message = path + strings_Default.CheckResult_locales_app_en_json_Add2;
				// N0 adds group separators and no decimals, using the current culture; under
				// en-US, 12345 becomes "12,345".
				message += a.exCount.ToString("N0");
			}
			base.StringValue = message;
			// Each call subscribes one more handler. It passes a fixed message and null to that
			// call's a.managerAvailable.
			urlInitialized += () =>
			                 {
				                 string msg = strings_Default.UncheckQueue_locales_app_en_json_Add1;
				                 a.managerAvailable(msg, null);
			                 };
		}
    }
}
