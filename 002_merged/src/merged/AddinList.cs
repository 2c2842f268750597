using System;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
    [Register(("AsyncTextField"))]
    public sealed class AddinList : NSSecureTextField
    {
    	bool urlInitialized;
    	bool userDataHandle;
    	AutoResetEvent childOutput;
    	public event Action<string> idHandle;
    	
    	#region Constructors
    	public AddinList (IntPtr handle) : base (handle)
    	{
    		DeleteBitmap ();
    	}

    	[Export("initWithCoder:")]
    	public AddinList (NSCoder coder) : base (coder)
    	{
    		DeleteBitmap ();
    	}

    	public AddinList ()
    	{
    		DeleteBitmap ();
    	}

    	[Export("initWithFrame:")]
    	public AddinList (CGRect frameRect) : base (frameRect)
    	{
    		DeleteBitmap ();
    	}
    	#endregion

    	private void DeleteBitmap ()
    	{
    		urlInitialized = false;
    		userDataHandle = false;
    		childOutput = new AutoResetEvent(false);
    	}
    	
    	public override void DidChange(Foundation.NSNotification notification)
    	{
			if (urlInitialized) {
				if (userDataHandle) {
					return;
				}
				userDataHandle = true;
				var task = UncheckEditor(new ContextEventArgs(LoadActivity));
				userDataHandle = false;
			}
			AddDomain();
    	}

    	private void AddDomain()
		{
    		var context=new AspectContext();
			context.urlInitialized=this;
			urlInitialized = true;
			// The text is copied now, so the handler gets the value as of this change even if the
			// field changes again before it runs.
			context.userDataHandle = StringValue;
			var task = UncheckEditor(new ContextEventArgs(() =>
			                       			{
			                       				// Needs at least one idHandle subscriber; otherwise
			                       				// the task faults and the error goes to
			                       				// StubManager.UncheckQueue.
			                       				idHandle(context.userDataHandle);
			                       			}
			                       	)
			                       					);
			// Set releases one waiter in LoadActivity. If none is waiting, the event stays
			// signalled until the next WaitOne.
			var started = childOutput.Set();
			urlInitialized = false;
		}

		/// <summary>
		/// Requires DeviceToken.aku.threadHandler to be a StubManager.
		/// </summary>
		private Task UncheckEditor(ContextEventArgs action)
		{
			return (DeviceToken.aku.threadHandler as StubManager).LoadActivity(action);
		}
		
		private void LoadActivity()
		{
			var waitvalue=childOutput.WaitOne();
		}
		
		private sealed class AspectContext
		{
			public AddinList urlInitialized;
			public string userDataHandle;
			internal void DisposeOutline()
			{
				urlInitialized.idHandle(userDataHandle);
			}
			
		}
    }
}
