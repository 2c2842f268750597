// Stand-in for Foundation.NSNotification.
using System;

namespace Foundation
{
	[Register ("NSNotification", true)]
	public partial class NSNotification : NSObject
	{
		public NSNotification (NSString name, NSObject obj) { Name = name; Object = obj; }
		public NSString Name { get; }
		public NSObject Object { get; }
		public NSDictionary UserInfo { get; set; }
		public static NSNotification FromName (string name, NSObject obj) => new NSNotification (new NSString (name), obj);
	}

	public partial class NSNotificationEventArgs : EventArgs
	{
		public NSNotificationEventArgs (NSNotification notification) { Notification = notification; }
		public NSNotification Notification { get; }
	}
}
