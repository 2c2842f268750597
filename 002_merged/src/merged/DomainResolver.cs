/*
 * Shows a placeholder while a lazily computed value is produced on a background task, then applies
 * that value on the main thread. Activating a different Lazy cancels the previous token, so a late
 * result from an older Lazy is dropped.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged {
	public sealed class DomainResolver<A>
	{
		readonly NSObject axesTable;
		readonly Action<A> configure;
		readonly A placeHolder;
		CancellationTokenSource eventTemplate;
		Lazy<A> dataset;

		public DomainResolver (NSObject view, Action<A> configure, A placeholder = default (A))
		{
			this.eventTemplate = new CancellationTokenSource();

			this.axesTable = view;
			this.configure = configure;
			this.placeHolder = placeholder;
		}

		public void Activate(Lazy<A> data)
		{
			// Reference comparison: activating the same Lazy again returns early and leaves any
			// pending load running.
			if (this.dataset == data) return;
			this.dataset = data;

			// Cancel any previous tasks.
			this.eventTemplate.Cancel();
			this.eventTemplate = new CancellationTokenSource();
			var token = eventTemplate.Token;

			if (data == null) {
				this.configure (placeHolder);
			} else if (data.IsValueCreated) {
				this.configure (data.Value);
			} else {
				this.configure (placeHolder);
				Task.Run (() => this.FindUpdatedItemViewData (token, data));
			}
		}

		void FindUpdatedItemViewData (CancellationToken token, Lazy<A> data)
		{
			if (token.IsCancellationRequested) return;

			// Reading Value runs the possibly slow factory on the background task.
			var realData = data.Value;

			if (token.IsCancellationRequested) return;

			// Configure on the main thread.
			this.axesTable.BeginInvokeOnMainThread (() => {
				// Checked again because another Activate may have run before this queued block.
				if (token.IsCancellationRequested) return;
				this.configure (realData);
			});
		}
	}
}
