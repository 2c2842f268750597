/*
 * Starts the value-producing delegate as soon as a wrapper is created. The first caller blocks in
 * EndInvoke and caches the result, and later callers get the cached copy. The callback overload
 * waits for the value on another asynchronous delegate.
 */
using System;


namespace merged {
	public sealed class DriveType<A> {
		readonly QueueLoader<A> loader;
		readonly IAsyncResult asyncResult;
		A value;
		bool hasValue;
		object syncRoot;


		DriveType(QueueLoader<A> loader) {
			syncRoot = new Object();
			this.loader = loader;
			asyncResult = loader.BeginInvoke(null, null);
		}


		public static DriveType<A> FormatMenuItem(QueueLoader<A> loader) {
			return new DriveType<A>(loader);
		}


		public A FormatMenuItem() {
			lock (syncRoot) {
				if (!hasValue) {
					value = loader.EndInvoke(asyncResult);
					hasValue = true;
				}
				return value;
			}
		}


		public void FormatMenuItem(Action<A> callback) {
			IAsyncResult result = new LineLayout(delegate {
				var loaded = FormatMenuItem();
				callback(loaded);
			}).BeginInvoke(null, null);
		}
	}
}
