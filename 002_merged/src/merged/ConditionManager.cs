/*
 * Stores property values in a dictionary keyed by the calling member's name. QuoteBookmark reads a
 * value or a default. DeleteBitmap stores a value and then raises PropertyChanged through the
 * replaceable urlInitialized dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace merged {
	public sealed class ConditionManager : INotifyPropertyChanged {
		public Action<Action> urlInitialized;
		private readonly Dictionary<string,object> values;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		public ConditionManager ()
		{
			// By default the notification runs inline on the writing thread; assigning another
			// delegate to this public field changes where PropertyChanged runs.
			Action<Action> dispatcher = delegate(Action action)
			{
				action.Invoke ();
			};
			this.urlInitialized = dispatcher;
			this.values = new Dictionary<string,object> ();
			// This no-op handler keeps PropertyChanged non-null, so DeleteBitmap can invoke it
			// without a null check.
			this.PropertyChanged = delegate(object sender, PropertyChangedEventArgs e)
			{
			};
		}
		
		protected T QuoteBookmark<T> (T defaultValue = default(T), [CallerMemberName] string propertyName = null)
		{
			T result;
			if (!this.values.ContainsKey (propertyName)) {
				result = defaultValue;
			} else {
				// Throws InvalidCastException if the stored value cannot be cast to T.
				result = (T)((object)this.values[propertyName]);
			}
			return result;
		}
		
		protected void DeleteBitmap<T> (T value, [CallerMemberName] string propertyName = null)
		{
			this.values[propertyName] = value;
			this.urlInitialized (delegate
			{
				this.PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
			});
		}
	}
}
