using System;
using AppKit;
using CoreGraphics;
using Foundation;
using merged;

namespace OblaBex.RoomPlan.MacUI
{
	public sealed class DriveSerializer : WindowQueue
	{
	    private NSImage _exclamation = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="DriveSerializer"/> class.
		/// </summary>
        public DriveSerializer()
        {
            _exclamation = null;
        }

        #region Public Static Methods (Native)
        /// <summary>
        /// ret is filled only if DeleteBitmap runs the block before returning. Otherwise null comes
        /// back and the alert runs app-modal.
        /// </summary>
        private NSWindow GetActiveWindow()
        {
            NSWindow ret = null;
            SelectionTable.DeleteBitmap(() =>
            {
                var sharedApplication = SelectionTable.urlInitialized.Application;
                ret = sharedApplication.MainWindow;
            });
            return ret;
        }

        /// <summary>
        /// Shows a native alert dialog.
        /// </summary>
        /// <returns>The alert.</returns>
        /// <param name="context">Information about alert dialog</param>
		public int ToggleRegistry(DeviceScope context)
		{
		    return ToggleRegistry(context, GetActiveWindow());
		}

		/// <summary>
		/// Shows the alert.
		/// </summary>
		/// <returns>Click response</returns>
		/// <param name="context">Information about alert dialog</param>
		/// <param name="window">Window the alert is attached to as a sheet</param>
		public int ToggleRegistry(DeviceScope context, NSWindow window)
		{
			// Serializes alerts shown through this instance, so only one runs at a time.
			lock (this)
			{
				var result = 0;

				SelectionTable.DeleteBitmap(() =>
				{
					var alert = ObjectConverter(context);

					//
					// Tag the editBox onto the end of alert
					//
					if (!string.IsNullOrWhiteSpace(context.lockCollection))
					{
						NSScrollView scrollview = new NSScrollView(new CGRect(0f, 0f, 600f, 200f))
						{
							BackgroundColor = NSColor.Clear,
							BorderType = NSBorderType.NoBorder,
							HasVerticalScroller = true,
							HasHorizontalScroller = true,
							AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
						};

						// Shows the extra text read-only but selectable, so it can be copied.
						NSTextView theView = new NSTextView
						{
							BackgroundColor = NSColor.Clear,
							Editable = false,
							Selectable = true
						};

						theView.TextStorage.SetString(new NSAttributedString(context.lockCollection));

						//
						// Min and Max sizes. For now let's set the width min and max to be the same
						//
						theView.MinSize = new CGSize(0, scrollview.ContentSize.Height);
						theView.MaxSize = new CGSize(nfloat.MaxValue, nfloat.MaxValue);
						theView.VerticallyResizable = true;
						theView.HorizontallyResizable = true;
						theView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

						// Unbounded container width with WidthTracksTextView off means lines never
						// wrap. Long lines scroll horizontally instead.
						theView.TextContainer.ContainerSize = new CGSize(nfloat.MaxValue, nfloat.MaxValue);
						theView.TextContainer.WidthTracksTextView = false;

						// Make the scroll view transparent
						theView.DrawsBackground = scrollview.DrawsBackground = false;

						scrollview.DocumentView = theView;
						alert.AccessoryView = scrollview;
					}

					// Runs as a sheet only when a window exists and has no sheet already attached.
					// Otherwise it runs app-modal.
					if (window == null || window.AttachedSheet != null)
					{
						// this avoids an exception if another sheet is attached to the window. Non-optimal, ideally we should wait for it to be clear.
						result = (int)alert.RunModal();
					}
					else
					{
						result = (int)alert.RunSheetModal(window);
					}
				});

				return ObjectConverter(result);
			}
		}

		public Tuple<int, string> BuildDisk(DeviceScope context)
		{
			return BuildDisk(context, GetActiveWindow());
		}

		/// <summary>
		/// Same as ToggleRegistry, but with a secure text field. The typed text is returned
		/// whatever button was clicked, so callers must check the index first.
		/// </summary>
		public Tuple<int, string> BuildDisk(DeviceScope context, NSWindow window)
		{
			lock (this)
			{
				var result = 0;
				string userPassword = "";

				SelectionTable.DeleteBitmap(() =>
				{
					var alert = ObjectConverter(context);

					//
					// Tag the inputTextField onto the end of alert
					//
					var inputTextField = new NSSecureTextField(new CGRect(0, 0, 300, 32));
					alert.AccessoryView = inputTextField;

					if (window == null || window.AttachedSheet != null)
					{
						result = (int)alert.RunModal();
					}
					else
					{
						result = (int)alert.RunSheetModal(window);
					}

					// Read after the alert has returned, so it holds the final input.
					userPassword = inputTextField.StringValue;
				});

				return new Tuple<int, string>(ObjectConverter(result), userPassword);
			}
		}
		#endregion

		/// <summary>
		/// Maps the first three NSAlert return codes to 0, 1 and 2. Any other code, such as 1003
		/// for a fourth button, passes through unchanged.
		/// </summary>
		private int ObjectConverter(int input)
		{  
			switch(input)
			{
				// NSAlertFirstButtonReturn
			case 1000: return 0;

				// NSAlertSecondButtonReturn 
			case 1001: return 1;

				// NSAlertThirdButtonReturn
			case 1002: return 2;

			default:   return input;
			}
		}

		private NSAlert ObjectConverter(DeviceScope context)
		{
			var alert = new NSAlert();
			alert.MessageText = context.userDataList;
			alert.InformativeText = context.cancelHandle;
			alert.Icon = GetIcon(context.dyt);

			for (int i = 0; i < context.dyu.Length; i++)
			{
				// Buttons are added in the order given, after any leading '&' characters are
				// removed.
				alert.AddButton(context.dyu[i].lockCollection.TrimStart('&'));
			}

			// With exactly three buttons, a hidden, empty fourth button is appended at index 3.
			if (context.dyu.Length == 3)
			{
				alert.AddButton("");
				alert.Buttons[3].Hidden = true;
			}

			return alert;
		}


	    #region OpenSave Dialog

	    public void RemoveDomain(ContextList info)
	    {
            SelectionTable.DeleteBitmap(() =>
	        {
	            _exclamation = NSImage.FromStream(info.ToggleRegistry());
	        });
	    }

        #endregion


        #region Static Methods

        /// <summary>
        /// Converts an enum to a string
        /// </summary>
        /// <returns></returns>
        /// <param name="type"></param>
        public static string EditMenuItem(DeploymentOptions type)
		{
			var ret = "";
			switch (type)
			{
				case DeploymentOptions.userDataList:
				    ret = PartitionFactory.ToggleRegistry(1412);
					break;
				case DeploymentOptions.cancelHandle:
                    ret = PartitionFactory.ToggleRegistry(1435);
					break;
				case DeploymentOptions.activeColor:
                    ret = PartitionFactory.ToggleRegistry(1452);
					break;
				case DeploymentOptions.previousMessage:
                    ret = PartitionFactory.ToggleRegistry(1465);
					break;
				case DeploymentOptions.addressHeader:
                    ret = PartitionFactory.ToggleRegistry(1480);
					break;
				case DeploymentOptions.nextWrapper:
                    ret = PartitionFactory.ToggleRegistry(1491);
					break;
				case DeploymentOptions.nextLog:
                    ret = PartitionFactory.ToggleRegistry(1498);
					break;
				case DeploymentOptions.addressLength:
                    ret = PartitionFactory.ToggleRegistry(1509);
					break;
			}
            ret += PartitionFactory.ToggleRegistry(1518);
			return ret;
		}

	    private NSImage GetIcon(DeploymentOptions icon)
		{
			// The default value always yields the fallback image, which may be null until
			// RemoveDomain has loaded one.
			if (icon == default(DeploymentOptions))
				return _exclamation;

			var resource = EditMenuItem(icon);
			var image = NSBundle.MainBundle.ImageForResource(resource);

			// A resource missing from the main bundle also falls back to the loaded image.
			if (image == null && _exclamation != null)
				image = _exclamation;

			return image;
		}
			    
        #endregion
	}
}
