/*
 * Calls an update callback with the current item whenever that item, or any object returned by the
 * selectors, raises PropertyChanged or CollectionChanged. Updates requested before the
 * parameterless FormatMenuItem attaches the connection are only marked pending and replayed on
 * attach. Replacing the item moves every subscription from the old objects to the new ones. It
 * then requests an update, with all of this routed through DriveQueue.FormatMenuItem.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;

namespace merged
{
public sealed class Connection<A> where A : class
{
    A item;

    readonly Action<A> update;
    readonly Func<A, object>[] selectors;

    bool attached;
    bool pending;

    public Connection(Action<A> onUpdate, params Func<A, object>[] sources)
    {
        update = onUpdate;
        // The identity selector comes first so the item itself is watched. With two sources, three
        // objects are subscribed.
        selectors = new[] { new Func<A, object>(x => x) }.Concat(sources).ToArray();
    }

    public void FormatMenuItem()
    {
	    attached = true;

	    if (pending)
		    update(item);
    }

    public void FormatMenuItem(A value)
    {
	    DriveQueue.FormatMenuItem(delegate
            {
	            if (item != null)
	            {
		            // The old item's objects are unsubscribed before the item is replaced, so
		            // their events stop requesting updates.
		            foreach (var source in selectors.Select(x => x(item)).ToArray())
		            {
			            Unsubscribe(source);
		            }
	            }

	            item = value;

	            // Null results and objects implementing neither interface are skipped by
	            // Subscribe.
	            foreach (var source in selectors.Select(x => x(item)).ToArray())
	            {
		            Subscribe(source);
	            }
	            RequestUpdate();
            });
    }

		#region Event subscribing -----------------------------------------------------

		void Subscribe(object source)
		{
			var notifyPropertyChanged = source as INotifyPropertyChanged;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
			}

			var notifyCollectionChanged = source as INotifyCollectionChanged;
			if (notifyCollectionChanged != null)
			{
				notifyCollectionChanged.CollectionChanged += OnCollectionChanged;
			}
		}

		void Unsubscribe(object source)
		{
			var notifyPropertyChanged = source as INotifyPropertyChanged;
			if (notifyPropertyChanged != null)
			{
				notifyPropertyChanged.PropertyChanged -= OnPropertyChanged;
			}

			var notifyCollectionChanged = source as INotifyCollectionChanged;
			if (notifyCollectionChanged != null)
			{
				notifyCollectionChanged.CollectionChanged -= OnCollectionChanged;
			}
		}

		void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RequestUpdate();
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			RequestUpdate();
		}

		#endregion

		void RequestUpdate()
		{
			DriveQueue.FormatMenuItem(ApplyUpdate);
		}

		void ApplyUpdate()
		{
			// Before attachment no update runs; the flag lets FormatMenuItem() replay it.
			if (!attached)
			{
				pending = true;
				return;
			}

			update(item);
		}
	}
}
