/*
 * Shows the value of a Lazy through a callback and computes it on a background task when it is not
 * yet created. Each new Lazy cancels the previous token, so an older, slower computation never
 * replaces a newer result. Background results reach the callback on the main thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation;

namespace merged
{
	public sealed class BitmapScope<A>
	{
		public BitmapScope(NSObject nsobject, Action<A> action, A defaultBitmap = default(A))
		{
			this.invokeOn = nsobject;
			this.action = action;
			this.defaultBitmap = defaultBitmap;
		}

		public void ResolveTextFile(Lazy<A> lazyReferenceValue)
		{
			// Passing the same Lazy instance again does nothing, so the shown value is not reset
			// to the default.
			if (this.lazyReferenceValue == lazyReferenceValue)
			{
				return;
			}
			this.lazyReferenceValue = lazyReferenceValue;
			this.tokenSource.Cancel();
			this.tokenSource = new CancellationTokenSource();
			var token = this.tokenSource.Token;
			if (lazyReferenceValue.IsValueCreated)
			{
				this.action(lazyReferenceValue.Value);
				return;
			}
			// The default stays visible until the background value arrives.
			this.action(this.defaultBitmap);
			Task.Run(delegate()
			{
				this.Update(token, lazyReferenceValue);
			});
		}

		private void Update(CancellationToken cancellationToken, Lazy<A> lazy)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				return;
			}
			var @object = lazy.Value;
			// Checked again after the possibly slow Value and on the main thread, because a newer
			// call can arrive at either point.
			if (cancellationToken.IsCancellationRequested)
			{
				return;
			}
			this.invokeOn.BeginInvokeOnMainThread(delegate()
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return;
				}
				this.action(@object);
			});
		}

		private readonly NSObject invokeOn;

		private readonly Action<A> action;

		private readonly A defaultBitmap;

		private CancellationTokenSource tokenSource = new CancellationTokenSource();

		private Lazy<A> lazyReferenceValue;
	}
}
