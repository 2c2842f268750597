/*
 * Watches one item of type A and calls onChanged when the item is replaced or when any observed
 * object raises PropertyChanged or CollectionChanged. The observed objects are the item itself
 * plus whatever each constructor selector returns for it. UncheckEditor swaps the item and
 * AddDomain starts delivery; updates arriving before AddDomain only set a pending flag, which
 * AddDomain then flushes once. Swaps and updates are handed to SelectionTable.DeleteBitmap rather
 * than run inline.
 */
using System;
using System.Linq;
using AppKit;
using BreakpadClientSharp;
using Foundation;


namespace merged
{
	public sealed class WindowDesigner<A> where A: class
	{
		A current;
		readonly Action<A> onChanged;
		readonly Func<A, object>[] observedSources;
		bool isStarted;
		bool hasPendingUpdate;
		
		
		public WindowDesigner(Action<A> onChanged, params Func<A, object>[] sources)
		{
			this.onChanged = onChanged;
			// The identity selector is placed first so the item itself is observed. Selectors run
			// again on unsubscribe, so they must return the same objects as at subscribe time or
			// the old handlers stay attached.
			observedSources = new Func<A, object>[] { item => item }.Concat(sources).ToArray();
		}
		
		
		public void AddDomain()
		{
			isStarted = true;
			if (hasPendingUpdate)
			{
				onChanged(current);
			}
		}
		
		
		public void UncheckEditor(A item)
		{
			SelectionTable.DeleteBitmap(() =>
			{
				if (current != null)
				{
					foreach (var source in observedSources.Select(selector => selector(this.current)))
					{
						Unsubscribe(source);
					}
				}
				current = item;
				
				if (current != null)
				{
					foreach (var source in observedSources.Select(selector => selector(this.current)))
					{
						Subscribe(source);
					}
				}
				ScheduleUpdate();
			});
		}
		
		void Subscribe(object source)
		{
			if (source is System.ComponentModel.INotifyPropertyChanged propertySource)
			{
				propertySource.PropertyChanged += OnPropertyChanged;
			}
			if (source is System.Collections.Specialized.INotifyCollectionChanged collectionSource)
			{
				collectionSource.CollectionChanged += OnCollectionChanged;
			}
		}
		
		void Unsubscribe(object source)
		{
			if (source is System.ComponentModel.INotifyPropertyChanged propertySource)
			{
				propertySource.PropertyChanged -= OnPropertyChanged;
			}
			if (source is System.Collections.Specialized.INotifyCollectionChanged collectionSource)
			{
				collectionSource.CollectionChanged -= OnCollectionChanged;
			}
		}
		
		void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => ScheduleUpdate();
		void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => ScheduleUpdate();
		
		void ScheduleUpdate() => SelectionTable.DeleteBitmap(Update);
		
		void Update()
		{
			if (!isStarted)
			{
				hasPendingUpdate = true;
				return;
			}
			onChanged(current);
		}
	}
}
