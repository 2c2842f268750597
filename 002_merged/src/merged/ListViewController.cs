/*
 * Keeps a FormStream model and an image in sync with five outlets: a button image, a count label,
 * a title label, an error image and a progress indicator. ToggleRegistry takes a (model, image)
 * pair and stores it only when there is no model yet or a compared field differs. RefreshView then
 * runs UpdateControls on the main thread. AwakeFromNib also refreshes after centering the title.
 * The two NSImageView and NSTextField subclasses below turn down first mouse and first responder,
 * and their HitTest returns null, so they never receive clicks.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	[Register("OverviewTabViewItemController")]
    public sealed class OptionsFactory : NSViewController
	{
		#region Private vars
        
		FormStream						viewModel;
		NSImage image;
		
		#endregion

		#region Constructors

        public OptionsFactory(IntPtr handle) : base(handle) {
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public OptionsFactory(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Call to load from the XIB/NIB file
        public OptionsFactory() : base(PartitionFactory.ToggleRegistry(151219), NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

		#endregion

		//strongly typed view accessor
        
        public VectorToken FillerView {
            // Every read resizes the view's frame to 1 by 1 before returning it, so reading this
            // property changes layout.
            get {
                ((VectorToken)base.View).SetFrameSize(new CGSize(1, 1));
                return (VectorToken)base.View;
            }
        }

        

		#region NSViewController Impl
		// This gets called when the view is _real_, no need to wait for ".View" end up at this stage for sure.
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
            lblTitle.ParagraphStyle = new NSMutableParagraphStyle {
                Alignment = NSTextAlignment.Center
            };
            RefreshView();
        }

		#endregion

		#region Private methods

		private void RefreshView ()
		{
            // UpdateControls dereferences ViewModel throughout, so nothing is pushed to the
            // outlets until a model has been set.
            if (ViewModel == null)
            {
                return;
            }
            InvokeOnMainThread(UpdateControls);
		}

        #endregion

        #region Computed Properties

        private FormStream ViewModel
		{
			get
			{
				return viewModel;
			}
			set
			{
				viewModel = value;
			}
		}

		private NSImage Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		#endregion

		public void ToggleRegistry(Tuple<FormStream, NSImage> model)
		{
            var newViewModel = model.Item1;

            // The first model is always accepted. After that, Image is replaced only together with
            // the model. A new pair whose five compared fields equal the current ones is ignored,
            // image included.
            if (ViewModel == null || HasChanged(ViewModel, newViewModel))
			{
				ViewModel = newViewModel;
				Image = model.Item2;
				RefreshView(); 
			}
		}

		private static bool HasChanged (FormStream s1, FormStream s2)
		{
			// Only these five members are compared. A model that differs only elsewhere, such as
			// in RemoveDomain, counts as unchanged.
			if (s1.Enabled != s2.Enabled ||
			    s1.ToggleRegistry != s2.ToggleRegistry ||
			    s1.BuildDisk != s2.BuildDisk ||
			    s1.Detail != s2.Detail ||
			    s1.Title != s2.Title)
			{
				return true;
			}
			return false;
		}

		#region Outlets

		[Outlet]
        QueueLayout buttonImage { get; set; }

		[Outlet]
        NSImageView imgError { get; set; }

		[Outlet]
        NSTextField lblCount { get; set; }

		[Outlet]
        StoreContext lblTitle {get;set;}


		[Outlet]
        NSProgressIndicator pbLoading { get; set; }

		#endregion

		/// <summary>
		/// Each outlet is disposed and then set to null, so calling this again skips all of them.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
            if (buttonImage != null)
            {
                buttonImage.Dispose();
                buttonImage = null;
            }

            if (imgError != null)
    		{
    			imgError.Dispose();
    			imgError = null;
    		}

    		if (lblCount != null)
    		{
    			lblCount.Dispose();
    			lblCount = null;
    		}

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

    		if (pbLoading != null)
    		{
    			pbLoading.Dispose();
    			pbLoading = null;
    		}
		}

		void UpdateControls ()
		{
            // A null button image marks the first update. The Activated handler, the image, title
            // alignment and the urlInitialized handler are set up only then. If the stored Image
            // is itself null, this branch runs again on the next update and attaches the handlers
            // once more.
            if (buttonImage.Image == null)
            {
                buttonImage.Activated += OnButtonActivated;
                buttonImage.Image = Image;
                lblTitle.Alignment = NSTextAlignment.Center;
                lblTitle.urlInitialized += new ContextEventArgs(ViewModel.RemoveDomain);

            }

            // The count label shows Detail as it is, even while hidden during a BuildDisk state.
            lblCount.StringValue = ViewModel.Detail;

			// A disabled model dims both labels to half opacity and disables the title and button,
			// so the button's Activated handler cannot fire.
			if (ViewModel.Enabled)
			{
                 lblCount.AlphaValue = 1f;
                 lblTitle.AlphaValue = 1f;
                lblTitle.Enabled = true;
                buttonImage.Enabled = true;
			}
			else
			{
                 lblCount.AlphaValue = 0.5f;
                 lblTitle.AlphaValue = 0.5f;
                lblTitle.Enabled = false;
                buttonImage.Enabled = false;
            }

      // BuildDisk swaps the count for the spinner. When it is true, the count is hidden and the
      // indicator is shown and animating. When it is false, the count is shown and the indicator
      // is hidden and stopped.
      lblCount.Hidden = ViewModel.BuildDisk;


			pbLoading.Hidden = !ViewModel.BuildDisk;
			if (ViewModel.BuildDisk)
			{
				pbLoading.StartAnimation (this);
			}
			else
			{
				pbLoading.StopAnimation (this);
			}

			// The error image is visible exactly when the model's ToggleRegistry flag is true.
			imgError.Hidden = !ViewModel.ToggleRegistry;

			lblTitle.StringValue = ViewModel.Title;
        }

        /// <summary>
        /// Clicking the button forwards to the current model's RemoveDomain, so it acts on
        /// whichever model was stored most recently.
        /// </summary>
        void OnButtonActivated(Object sender, EventArgs e)
        {
            ViewModel.RemoveDomain();
        }
	}

	#region Custom UI Class defs

	[Register("BleedMouseImage")]
    public sealed class ConnectionProvider : NSImageView
	{
		 public ConnectionProvider(IntPtr handle) : base(handle) {
            Initialize();
        }

        // Called when created from unmanaged code
        
        [Export("initWithCoder:")]
        public ConnectionProvider(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

		public override bool AcceptsFirstMouse(NSEvent theEvent)
		{
			return false;
		}

		public override bool AcceptsFirstResponder()
		{
			return false;
		}

		/// <summary>
		/// Returning null means no point lies in this view, so mouse events go to the views behind
		/// it.
		/// </summary>
		public override NSView HitTest(CGPoint aPoint)
		{
			return null;
		}
    }

	[Register("BleedMouseLabel")]
    public sealed class PartitionStack : NSTextField
	{
		 public PartitionStack(IntPtr handle) : base(handle) {
            Initialize();
        }

        // Called when created from unmanaged code
        
        [Export("initWithCoder:")]
        public PartitionStack(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

		public override bool AcceptsFirstMouse(NSEvent theEvent)
		{
			return false;
		}

		public override bool AcceptsFirstResponder()
		{
			return false;
		}

		/// <summary>
		/// Same as the image view above: returning null lets clicks on this label go to the views
		/// beneath it.
		/// </summary>
		public override NSView HitTest(CGPoint aPoint)
		{
			return null;
		}
    }

	#endregion
}
