/*
 * EventArgs carrying a single T value, fixed at construction.
 */
using System;
namespace Everywhere
{
	public sealed class LineResolver<T> : EventArgs
	{
		public T Data {
			get;
			private set;
		}
		public LineResolver (T data) {
			this.Data = data;
		}
	}
}
