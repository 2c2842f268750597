/*
 * Binds an instance to a DiskQueue's delegates, exposing its count and items per flag.
 */
using System;
using System.Collections.Generic;

namespace merged
{
	public sealed class ToolbarSite<A>{
		private readonly Func<bool, long> countFunc;
		private readonly Func<bool, System.Collections.IEnumerable> itemsFunc;
		public readonly object childOutput;
		internal ToolbarSite(dynamic instance, DiskQueue accessors) {
			childOutput = instance;
			countFunc = flag => (long)accessors.userDataHandle(instance, flag);
			itemsFunc = flag => (System.Collections.IEnumerable)accessors.urlInitialized(instance, flag);
		}
		public int QuoteBookmark(bool flag) {
			// The long count is narrowed to int, so out-of-range values wrap in an unchecked
			// context.
			return (int)countFunc(flag);
		}
		
		public IEnumerable<A> DeleteBitmap(bool flag) {
			// Runs lazily, and each item is cast to A, so a mismatched item throws
			// InvalidCastException.
			foreach (A item in itemsFunc(flag))
				yield return item;
		}
	}
}
