/*
 * Watches a value of T, plus the objects the selector functions derive from it, and calls the
 * configurator whenever any of them raises PropertyChanged or CollectionChanged. Assigning a value
 * through ResolveTextFile(T) unhooks the old value's objects, hooks the new ones and then fires
 * once. A change that arrives before the parameterless ResolveTextFile is called only sets a
 * pending flag, and that call replays it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using merged;

namespace CleanMyPhone
{
	public sealed class AddinSerializer<T> where T : class
	{
		private T _value;
		private readonly Action<T> _configurator;
		private readonly Func<T, object>[] _children;
		private bool _configured;
		private bool _refreshed;
	
		public AddinSerializer (Action<T> configurator, params Func<T, object>[] children)
		{
			_configurator = configurator;

			// An identity selector goes first, so the value itself is watched along with whatever
			// the caller's selectors return.
			_children = new Func<T, object>[] { x => x }.Concat (children).ToArray ();
	
		}
		public void ResolveTextFile ()
		{
			_configured = true;
			if (_refreshed) {
				_configurator (_value);
			}
		}

		public void ResolveTextFile (T value)
		{
			IconStream.ResolveTextFile(() =>
			{
				if (_value != null)
				{
					// The selectors run against the old value here, so its objects are unhooked
					// before _value is replaced.
					_children.Select (child => child (_value)).ToList ().ForEach (RemoveHandler);
				}

				_value = value;

				if (_value != null)
				{
					_children.Select(child => child(_value)).ToList().ForEach(AddHandler);
				}

				Invoke();
			});
		}

		void AddHandler (object a)
		{
			var item = a as INotifyPropertyChanged;
			if (item != null) {
				item.PropertyChanged += Invoke;
			}

			var collection = a as INotifyCollectionChanged;
			if (collection != null) {
				collection.CollectionChanged += Invoke;
			}
		}

		void RemoveHandler (object a)
		{
			var item = a as INotifyPropertyChanged;
			if (item != null) {
				item.PropertyChanged -= Invoke;
			}

			var collection = a as INotifyCollectionChanged;
			if (collection != null) {
				collection.CollectionChanged -= Invoke;
			}
		}

		void Invoke (object sender, PropertyChangedEventArgs e)
		{
			Invoke ();
		}

		void Invoke (object sender, NotifyCollectionChangedEventArgs e)
		{
			Invoke ();
		}

		void Invoke ()
		{
			IconStream.ResolveTextFile (EditProject);
		}

		object ResolveTextFile (Func<T, object> a)
		{
			return a (_value);
		}

		object SplitCommand (Func<T, object> a)
		{
			return a (_value);
		}

		void EditProject ()
		{
			if (!_configured) {
				_refreshed = true;
			} else {
				_configurator (_value);
			}
		}
	}
}
