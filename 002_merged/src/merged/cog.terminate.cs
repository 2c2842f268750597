/*
 * Immutable pair of two values of any types, exposed as source and destination, with value-based
 * equality, hashing and text output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using CoreAnimation;
using CoreGraphics;
using Foundation;


using AppKit;

namespace merged {
	internal sealed class ReferenceSerializer<A, T1>
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly A duty;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly T1 useCase;

		[DebuggerHidden]
		public ReferenceSerializer (A fed, T1 defines)
		{
			duty = fed;
			useCase = defines;
		}

		public A source {
			get {
				return duty;
			}
		}

		public T1 destination {
			get {
				return useCase;
			}
		}

		[DebuggerHidden]
		public override bool Equals (object obj)
		{
			// Only an instance with the same type arguments can match; default comparers treat two
			// nulls as equal.
			if (obj is ReferenceSerializer<A, T1>) {
				var other = (ReferenceSerializer<A, T1>)obj;
				return EqualityComparer<A>.Default.Equals (this.duty, other.duty)
				&& EqualityComparer<T1>.Default.Equals (this.useCase, other.useCase);
			} else {
				return false;
			}
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// Mixes the member hashes in order, so equal pairs always hash alike and swapped
			// values usually differ.
			var hashCode = 1369675425;
			hashCode = hashCode * -1521134295 + EqualityComparer<A>.Default.GetHashCode(this.duty);
			hashCode = hashCode * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.useCase);
			return hashCode;
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// A null member passes null to string.Format, which renders it as empty text.
			return string.Format(WindowSite.FormatMenuItem(149694), this.duty?.ToString(), this.useCase?.ToString());
		}
	}
}
