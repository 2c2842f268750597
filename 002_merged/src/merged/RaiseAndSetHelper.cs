using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace merged
{
	/// <summary>
	/// The base of the bindable models: tells PropertyChanged's listeners of each change, through
	/// the dispatcher when one is given (for example onto the main thread).
	/// </summary>
	public abstract class RaiseAndSetHelper : INotifyPropertyChanged
	{
		readonly Action<Action> dispatcher;

		public event PropertyChangedEventHandler PropertyChanged;

		protected RaiseAndSetHelper () : this (null)
		{
		}

		protected RaiseAndSetHelper (Action<Action> dispatcher)
		{
			this.dispatcher = dispatcher;
		}

		protected void OnPropertyChanged (string propertyName)
		{
			var handler = PropertyChanged;
			if (handler == null)
				return;
			Action raise = () => handler (this, new PropertyChangedEventArgs (propertyName));
			if (dispatcher != null)
				dispatcher (raise);
			else
				raise ();
		}

		/// <summary>
		/// Stores value and tells each named property's listeners, only when the value changed;
		/// true when it did. A null name is skipped.
		/// </summary>
		protected bool SetAndRaiseIfChanged<T> (ref T field, T value, params string[] propertyNames)
		{
			if (EqualityComparer<T>.Default.Equals (field, value))
				return false;
			field = value;
			Raise (propertyNames);
			return true;
		}

		/// <summary>
		/// Tells each named property's listeners; a null name is skipped.
		/// </summary>
		protected void Raise (params string[] propertyNames)
		{
			if (propertyNames == null)
				return;
			foreach (var name in propertyNames) {
				if (name != null)
					OnPropertyChanged (name);
			}
		}
	}
}
