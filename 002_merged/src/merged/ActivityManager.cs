/*
 * Tracks one object of type A and the objects its extractors pull from it, hooking property and
 * collection change events on each and turning any change into a scheduled call to the callback.
 * Until the parameterless ToggleRegistry runs, Notify only marks a change as pending. That call
 * then enables delivery and, if anything was pending, passes the current value to the callback
 * once.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;

namespace merged
{
	/// <summary>
	/// Observes one current object and calls onChanged through DeviceDictionary.TestBuilder
	/// whenever it is replaced or raises a change event.
	/// </summary>
	public sealed class ActivityManager<A> where A : class
    {
        private A current;

        private bool isActive;
        private bool isPending;
        public ActivityManager(Action<A> changed, params Func<A, object>[] observedPropertyExtractors)
		{
			this.onChanged = changed;
			// An identity extractor is put first so the object itself is watched too; with one
			// extra extractor x => x.Items, extractors holds two entries, the object and its
			// Items.
			observedPropertyExtractors = (new Func<A, object>[] { (a) => a }).Concat(observedPropertyExtractors).ToArray();
			this.extractors = observedPropertyExtractors;
		}

		public void ToggleRegistry()
        {
			this.isActive = true;
            if (isPending)
            {
				onChanged(current);
            }
        }

		public void ToggleRegistry(A value)
		{
			DeviceDictionary.TestBuilder(() =>
			{
				if (current != null)
				{
					// Handlers come off the old object's extracted values before current is
					// replaced, because afterwards the extractors would run on the new value.
					foreach (var obj in extractors.Select((func) => func(current)))
					{
						Unsubscribe (obj);
					}
				}
				current = value;
				if (current != null)
				{
					foreach (var obj in extractors.Select((func) => func(current)))
					{
						Subscribe (obj);
					}
				}
				// Runs even when value is null, so clearing the object still reaches onChanged,
				// with null.
				ScheduleNotify();
			});
		}

		readonly Action<A> onChanged;
        readonly Func<A, object>[] extractors;

		void Subscribe(object value)
		{
            // The two checks are independent because one object may raise both kinds of event;
            // null or other objects get no handler.
            if (value is INotifyPropertyChanged)
            {
				((INotifyPropertyChanged)value).PropertyChanged += OnPropertyChanged;
            }
            if (value is INotifyCollectionChanged)
            {
				((INotifyCollectionChanged)value).CollectionChanged += OnCollectionChanged;
            }
		}

        void Unsubscribe(object value)
        {
            if (value is INotifyPropertyChanged)
            {
				((INotifyPropertyChanged)value).PropertyChanged -= OnPropertyChanged;
            }
            if (value is INotifyCollectionChanged)
            {
				((INotifyCollectionChanged)value).CollectionChanged -= OnCollectionChanged;
            }
        }

		void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ScheduleNotify();
		}

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
			ScheduleNotify();
        }

        void ScheduleNotify()
		{
			DeviceDictionary.TestBuilder(Notify);
		}

		void Notify()
		{
			if (!isActive)
			{
				isPending = true;
				return;
			}
			onChanged(current);
		}
	}
}
