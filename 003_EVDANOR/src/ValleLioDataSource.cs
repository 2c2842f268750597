/*
 * Gives the managed side of a collection-view data-source protocol in three forms. An abstract
 * model class is for managed code to subclass. A static extension class sends the optional
 * messages to any object implementing the protocol interface. A wrapper stands for a native object
 * that already implements it. The required item-count and cell calls are abstract in the model and
 * forwarded by the wrapper. The optional section-count and supplementary-view calls are virtual in
 * the model and reachable through the extensions. Every forwarding call rejects null reference
 * arguments before sending its message.
 */
using System;
using System.ComponentModel;
using ApiDefinitions;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace EVDANOR
{
	#region EVDANORCollectionViewDataSource
	
	[Protocol]
	[Register ("ValleLioDataSource", false)]
	[Model]
	public abstract class EVDANORCollectionViewDataSource : NSObject, IJNWCollectionViewDataSource
	{
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected EVDANORCollectionViewDataSource () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected EVDANORCollectionViewDataSource (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionViewDataSource (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Required: each subclass must supply the item count for a section. The value goes back to
		/// native code as an unsigned native integer.
		/// </summary>
		[Export("collectionView:numberOfItemsInSection:")]
		public abstract nuint numberOfItemsInSection (EVDANORCollectionView collectionView, nint section);
		
		[Export("collectionView:cellForItemAtIndexPath:")]
		public abstract EVDANORCollectionViewCell cellForItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath);

		/// <summary>
		/// Optional member whose base body throws, so a subclass that supports it overrides it
		/// without calling base.
		/// </summary>
		[Export("numberOfSectionsInCollectionView:")]
		public virtual nint NumberOfSectionsInCollectionView (EVDANORCollectionView collectionView)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("collectionView:viewForSupplementaryViewOfKind:inSection:")]
		public virtual EVDANORCollectionViewReusableView viewForSupplementaryViewOfKind (EVDANORCollectionView collectionView, string kind, nint section)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}

	// Need to suppor the iOS "convention" of protocol INTERFACE + EXTENSIONS (same name, with _Extensions on the end)
	public static class EVDANORCollectionViewDataSource_Extensions {
		/// <summary>
		/// Sends the message straight to the native object behind the interface and returns its
		/// reply, whether the implementer is managed or native.
		/// </summary>
		public static nint NumberOfSectionsInCollectionView (this IJNWCollectionViewDataSource This, EVDANORCollectionView collectionView)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			nint __ret = Messaging.nint_objc_msgSend_IntPtr (This.Handle, Selector.GetHandle ("numberOfSectionsInCollectionView:"), collectionView.Handle);
			return __ret;
		}

		public static EVDANORCollectionViewReusableView viewForSupplementaryViewOfKind (this IJNWCollectionViewDataSource This, EVDANORCollectionView collectionView, string kind, nint section)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (kind == null)
				throw new ArgumentNullException ("kind");
			// The managed string is copied into a native string for the call. It is released right
			// after the call, once the result wrapper has already been obtained.
			var q_kind = NSString.CreateNative (kind);
			var __ret = Runtime.GetNSObject<EVDANORCollectionViewReusableView> (Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_nint (This.Handle, Selector.GetHandle ("collectionView:viewForSupplementaryViewOfKind:inSection:"), collectionView.Handle, q_kind, section));
			NSString.ReleaseNative (q_kind);
			return __ret;
		}
	}

	#endregion

	#region EVDANORCollectionViewDataSourceWrapper
	
	/// <summary>
	/// Stands for a native object that implements the data-source protocol when it is seen from
	/// managed code through the interface. The one-argument constructor passes owns as false.
	/// </summary>
	sealed class EVDANORCollectionViewDataSourceWrapper : BaseWrapper, IJNWCollectionViewDataSource {
		public EVDANORCollectionViewDataSourceWrapper (IntPtr handle) : base (handle, false) {}
		/// <summary>
		/// The Preserve attribute keeps this constructor through linking whenever the wrapper type
		/// itself is kept.
		/// </summary>
		[Preserve (Conditional=true)]
		public EVDANORCollectionViewDataSourceWrapper (IntPtr handle, bool owns) : base (handle, owns) {}

		[Export("collectionView:numberOfItemsInSection:")]
		public nuint numberOfItemsInSection (EVDANORCollectionView collectionView, nint section)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			// The section goes over as a signed native integer, and the count comes back unsigned.
			nuint __ret = Messaging.nuint_objc_msgSend_IntPtr_nint (Handle, Selector.GetHandle ("collectionView:numberOfItemsInSection:"), collectionView.Handle, section);
			return __ret;
		}

		[Export("collectionView:cellForItemAtIndexPath:")]
		public EVDANORCollectionViewCell cellForItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
		{
			if (collectionView == null)
				throw new ArgumentNullException ("collectionView");
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			// Returns null if the native source answers nil for the index path.
			return Runtime.GetNSObject<EVDANORCollectionViewCell> (Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr (Handle, Selector.GetHandle ("collectionView:cellForItemAtIndexPath:"), collectionView.Handle, indexPath.Handle));
		}
	}
	#endregion
}
