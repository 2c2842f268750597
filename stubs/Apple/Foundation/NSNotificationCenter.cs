// Stand-in for Foundation.NSNotificationCenter: observers by name (and sender), called as notifications are posted.
using System;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	[Register ("NSNotificationCenter", true)]
	public partial class NSNotificationCenter : NSObject
	{
		sealed class Observer : NSObject
		{
			public string Name;
			public NSObject Sender;
			public Action<NSNotification> Action;
			public NSObject Target;
		}

		readonly List<Observer> observers = new List<Observer> ();

		public NSNotificationCenter () { }
		protected internal NSNotificationCenter (IntPtr handle) : base (handle) { }

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		NSObject Add (Observer o)
		{
			lock (observers)
				observers.Add (o);
			return o;
		}

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify, NSObject fromObject)
			=> Add (new Observer { Name = aName?.ToString (), Sender = fromObject, Action = notify });

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify) => AddObserver (aName, notify, null);

		public NSObject AddObserver (string aName, Action<NSNotification> notify) => AddObserver ((NSString) aName, notify, null);

		public void AddObserver (NSObject observer, Selector aSelector, NSString aName, NSObject anObject)
			=> Add (new Observer { Name = aName?.ToString (), Sender = anObject, Target = observer,
				Action = n => Runtime.Send (observer.Handle, aSelector.Handle, typeof (void), n) });

		public void RemoveObserver (NSObject observer)
		{
			lock (observers)
				observers.RemoveAll (o => ReferenceEquals (o, observer) || ReferenceEquals (o.Target, observer));
		}

		public void RemoveObserver (NSObject observer, NSString aName, NSObject anObject)
		{
			lock (observers)
				observers.RemoveAll (o => (ReferenceEquals (o, observer) || ReferenceEquals (o.Target, observer)) && (aName == null || o.Name == aName.ToString ()) && (anObject == null || ReferenceEquals (o.Sender, anObject)));
		}

		public void PostNotification (NSNotification notification)
		{
			Observer [] list;
			lock (observers)
				list = observers.Where (o => (o.Name == null || o.Name == notification.Name?.ToString ()) && (o.Sender == null || ReferenceEquals (o.Sender, notification.Object))).ToArray ();
			foreach (var o in list)
				o.Action (notification);
		}

		public void PostNotificationName (string aName, NSObject anObject) => PostNotification (new NSNotification (new NSString (aName), anObject));

		public void PostNotificationName (string aName, NSObject anObject, NSDictionary aUserInfo)
			=> PostNotification (new NSNotification (new NSString (aName), anObject) { UserInfo = aUserInfo });
	}
}
