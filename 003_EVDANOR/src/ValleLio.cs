/*
 * Wraps the native Objective-C class registered as ValleLio, a scrolling grid of reusable cells
 * and supplementary views, so that managed code can drive it by sending messages to that native
 * object. Each method and property resolves its selector once into a static handle, turns managed
 * arguments into native pointers or values, and sends the message. The send goes to the object
 * itself when the runtime type comes from this assembly, and to its superclass implementation
 * otherwise. Objects the native side stores, such as the data source, the delegate, the layout and
 * the background color, are also held in private fields; Dispose clears those fields once the
 * native handle is gone.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Foundation;
using ObjCRuntime;
using CoreGraphics;
using AppKit;

namespace EVDANOR {
	/// <summary>
	/// Managed binding for the native ValleLio scroll-grid class. Each member sends the matching
	/// Objective-C selector, either directly or through super for subclasses from other assemblies.
	/// </summary>
	[Register("ValleLio", true)]
	public class EVDANORCollectionView : EVDANORScrollView {
		const string selAllowsEmptySelection = "allowsEmptySelection";
		const string selAllowsSelection = "allowsSelection";
		const string selAnimatesSelection = "animatesSelection";
		const string selBackgroundColor = "backgroundColor";
		const string selCellForItemAtIndexPath_ = "cellForItemAtIndexPath:";
		const string selCollectionViewLayout = "collectionViewLayout";
		const string selDataSource = "dataSource";
		const string selDelegate = "delegate";
		const string selDequeueReusableCellWithIdentifier_ = "dequeueReusableCellWithIdentifier:";
		const string selDequeueReusableSupplementaryViewOfKindWithReuseIdentifer_ = "dequeueReusableSupplementaryViewOfKind:withReuseIdentifer:";
		const string selDeselectAllItems = "deselectAllItems";
		const string selDrawsBackground = "drawsBackground";
		const string selIndexesForSectionsInRect_ = "indexesForSectionsInRect:";
		const string selIndexPathForCell_ = "indexPathForCell:";
		const string selIndexPathForItemAtPoint_ = "indexPathForItemAtPoint:";
		const string selIndexPathsForItemsInRect_ = "indexPathsForItemsInRect:";
		const string selIndexPathsForSelectedItems = "indexPathsForSelectedItems";
		const string selIndexPathsForVisibleItems = "indexPathsForVisibleItems";
		const string selNumberOfItemsInSection_ = "numberOfItemsInSection:";
		const string selNumberOfSections = "numberOfSections";
		const string selRectForItemAtIndexPath_ = "rectForItemAtIndexPath:";
		const string selRectForSection_ = "rectForSection:";
		const string selRectForSupplementaryViewWithKindInSection_ = "rectForSupplementaryViewWithKind:inSection:";
		const string selRegisterClassForCellWithReuseIdentifier_ = "registerClass:forCellWithReuseIdentifier:";
		const string selRegisterClassForSupplementaryViewOfKindWithReuseIdentifier_ = "registerClass:forSupplementaryViewOfKind:withReuseIdentifier:";
		const string selRegisterNibForCellWithReuseIdentifier_ = "registerNib:forCellWithReuseIdentifier:";
		const string selRegisterNibForSupplementaryViewOfKindWithReuseIdentifier_ = "registerNib:forSupplementaryViewOfKind:withReuseIdentifier:";
		const string selReloadData = "reloadData";
		const string selScrollToItemAtIndexPathAtScrollPositionAnimated_ = "scrollToItemAtIndexPath:atScrollPosition:animated:";
		const string selSelectAllItems = "selectAllItems";
		const string selSelectItemAtIndexPathAtScrollPositionAnimated_ = "selectItemAtIndexPath:atScrollPosition:animated:";
		const string selSetAllowsEmptySelection_ = "setAllowsEmptySelection:";
		const string selSetAllowsSelection_ = "setAllowsSelection:";
		const string selSetAnimatesSelection_ = "setAnimatesSelection:";
		const string selSetBackgroundColor_ = "setBackgroundColor:";
		const string selSetCollectionViewLayout_ = "setCollectionViewLayout:";
		const string selSetDataSource_ = "setDataSource:";
		const string selSetDelegate_ = "setDelegate:";
		const string selSetDrawsBackground_ = "setDrawsBackground:";
		const string selSupplementaryViewForKindReuseIdentifierInSection_ = "supplementaryViewForKind:reuseIdentifier:inSection:";
		const string selVisibleCells = "visibleCells";
		const string selVisibleSize = "visibleSize";

		/// <summary>
		/// Creates a new native instance. Init is sent to the object behind Handle, and
		/// InitializeHandle takes the pointer that init returns, because an Objective-C initializer
		/// may return a different object from the one it received.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export ("init")]
		public EVDANORCollectionView () : base (Foundation.NSObjectFlag.Empty)
		{
			// Holds true only when the runtime type is declared in this same assembly. A subclass
			// defined in another assembly registers its own Objective-C class whose methods call
			// back into managed overrides. Sending to its own Handle would reach those overrides
			// again, so such subclasses send to SuperHandle instead, which reaches the native
			// ValleLio implementation.
			IsDirectBinding = GetType ().Assembly == System.Reflection.Assembly.GetExecutingAssembly ();
			if (IsDirectBinding) {
				// A direct binding sends init straight to the object, so the native class's own
				// initializer runs.
				InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				// A subclass from another assembly skips its own registered init and runs the
				// superclass initializer through SuperHandle.
				InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Rebuilds an instance from an archive, for example one loaded from a nib. The coder's
		/// handle is passed through unchanged, so the coder must not be null.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public EVDANORCollectionView (NSCoder coder) : base (Foundation.NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == System.Reflection.Assembly.GetExecutingAssembly ();
			if (IsDirectBinding) {
				// Same split as the init constructor. The coder pointer is the only argument after
				// the selector.
				InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Lets a subclass do its own native initialization. Only the direct-binding flag is
		/// computed here; no init or initWithCoder: message is sent.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected EVDANORCollectionView (Foundation.NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == System.Reflection.Assembly.GetExecutingAssembly ();
		}

		/// <summary>
		/// Wraps a native object that already exists, for example when Runtime.GetNSObject needs a
		/// managed wrapper for a pointer the native side returned. No initializer is sent, because
		/// the object is already initialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal EVDANORCollectionView (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == System.Reflection.Assembly.GetExecutingAssembly ();
		}

		/// <summary>
		/// Returning this class pointer makes allocation and super sends use the ValleLio class
		/// rather than the base scroll-view class.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }
		/// <summary>
		/// Looked up once, when the type is initialized, from the registered native class name.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("ValleLio");

		/// <summary>
		/// Returns the cell the native view currently uses for the given section and item path.
		/// Runtime.GetNSObject returns null when the native call yields a zero pointer, so callers
		/// must expect null for an item that has no cell.
		/// </summary>
		[Export("cellForItemAtIndexPath:")]
		public virtual EVDANORCollectionViewCell CellForItemAtIndexPath(NSIndexPath indexPath) {
			// The index path's Handle is read directly, so a null path is rejected here before any
			// native call.
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			if (IsDirectBinding) {
				return Runtime.GetNSObject<EVDANORCollectionViewCell> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, selCellForItemAtIndexPath_Handle, indexPath.Handle));
			} else {
				return Runtime.GetNSObject<EVDANORCollectionViewCell> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, selCellForItemAtIndexPath_Handle, indexPath.Handle));
			}
		}

		/// <summary>
		/// Asks the native view for a recycled or newly created cell registered under the
		/// identifier, through RegisterClass or RegisterNib. The managed string becomes a temporary
		/// native NSString for the length of the call only.
		/// </summary>
		[Export("dequeueReusableCellWithIdentifier:")]
		public virtual EVDANORCollectionViewCell DequeueReusableCellWithIdentifier(string identifier) {
			if (identifier == null)
				throw new ArgumentNullException ("identifier");
			// The NSString created here belongs to this method and is released below after the
			// send. The native side has to retain or copy it if it keeps the identifier.
			var identifierNS = NSString.CreateNative (identifier);
			EVDANORCollectionViewCell ret;
			if (IsDirectBinding) {
				ret = Runtime.GetNSObject<EVDANORCollectionViewCell> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, selDequeueReusableCellWithIdentifier_Handle, identifierNS));
			} else {
				ret = Runtime.GetNSObject<EVDANORCollectionViewCell> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, selDequeueReusableCellWithIdentifier_Handle, identifierNS));
			}
			// Released only after the result has been wrapped, so the identifier stays valid for
			// the whole native call.
			NSString.ReleaseNative (identifierNS);
			return ret;
		}

		/// <summary>
		/// Supplementary views are looked up by two keys, the kind and the reuse identifier, so
		/// both strings are turned into native NSStrings and both are released after the send. The
		/// selector keeps the exact spelling the native class registers, so the managed name cannot
		/// be used to build it.
		/// </summary>
		[Export("dequeueReusableSupplementaryViewOfKind:withReuseIdentifer:")]
		public virtual EVDANORCollectionViewReusableView DequeueReusableSupplementaryViewOfKind(string kind, string identifier) {
			if (kind == null)
				throw new ArgumentNullException ("kind");
			if (identifier == null)
				throw new ArgumentNullException ("identifier");
			var kindNS = NSString.CreateNative (kind);
			var identifierNS = NSString.CreateNative (identifier);
			EVDANORCollectionViewReusableView ret;
			if (IsDirectBinding) {
				ret = Runtime.GetNSObject<EVDANORCollectionViewReusableView> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr (this.Handle, selDequeueReusableSupplementaryViewOfKindWithReuseIdentifer_Handle, kindNS, identifierNS));
			} else {
				ret = Runtime.GetNSObject<EVDANORCollectionViewReusableView> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selDequeueReusableSupplementaryViewOfKindWithReuseIdentifer_Handle, kindNS, identifierNS));
			}
			NSString.ReleaseNative (kindNS);
			NSString.ReleaseNative (identifierNS);
			return ret;
		}

		/// <summary>
		/// Sends a message with no arguments. Any effect on selection comes from the native
		/// implementation alone.
		/// </summary>
		[Export("deselectAllItems")]
		public virtual void DeselectAllItems() {
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend (this.Handle, selDeselectAllItemsHandle);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper (this.SuperHandle, selDeselectAllItemsHandle);
			}
		}

		/// <summary>
		/// The rectangle is passed by value as a CGRect struct. The returned native index set is
		/// wrapped by GetNSObject, which yields null if the native side returns no set.
		/// </summary>
		[Export("indexesForSectionsInRect:")]
		public virtual NSIndexSet IndexesForSectionsInRect(CGRect rect) {
			if (IsDirectBinding) {
				return Runtime.GetNSObject<NSIndexSet> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_CGRect (this.Handle, selIndexesForSectionsInRect_Handle, rect));
			} else {
				return Runtime.GetNSObject<NSIndexSet> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_CGRect (this.SuperHandle, selIndexesForSectionsInRect_Handle, rect));
			}
		}

		/// <summary>
		/// Reverse of CellForItemAtIndexPath: given a cell, asks the native view for its section
		/// and item path. The cell's Handle is read directly, so null is rejected first.
		/// </summary>
		[Export("indexPathForCell:")]
		public virtual NSIndexPath IndexPathForCell(EVDANORCollectionViewCell cell) {
			if (cell == null)
				throw new ArgumentNullException ("cell");
			if (IsDirectBinding) {
				return Runtime.GetNSObject<NSIndexPath> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, selIndexPathForCell_Handle, cell.Handle));
			} else {
				return Runtime.GetNSObject<NSIndexPath> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, selIndexPathForCell_Handle, cell.Handle));
			}
		}

		/// <summary>
		/// Hit-testing: the point is passed as a CGPoint struct, and the result is wrapped as an
		/// NSIndexPath, or null when the native call returns a zero pointer.
		/// </summary>
		[Export("indexPathForItemAtPoint:")]
		public virtual NSIndexPath IndexPathForItemAtPoint(CGPoint point) {
			if (IsDirectBinding) {
				return Runtime.GetNSObject<NSIndexPath> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_CGPoint (this.Handle, selIndexPathForItemAtPoint_Handle, point));
			} else {
				return Runtime.GetNSObject<NSIndexPath> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_CGPoint (this.SuperHandle, selIndexPathForItemAtPoint_Handle, point));
			}
		}

		/// <summary>
		/// The native array is converted into a managed array of general NSObject wrappers, not
		/// typed index paths, so callers cast each element to NSIndexPath.
		/// </summary>
		[Export("indexPathsForItemsInRect:")]
		public virtual NSObject[] IndexPathsForItemsInRect(CGRect rect) {
			if (IsDirectBinding) {
				return NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_CGRect (this.Handle, selIndexPathsForItemsInRect_Handle, rect));
			} else {
				return NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_CGRect (this.SuperHandle, selIndexPathsForItemsInRect_Handle, rect));
			}
		}

		/// <summary>
		/// Section and result use nint, which matches the native integer width: 8 bytes on a 64-bit
		/// process and 4 on a 32-bit one.
		/// </summary>
		[Export("numberOfItemsInSection:")]
		public virtual nint NumberOfItemsInSection(nint section) {
			if (IsDirectBinding) {
				return global::ApiDefinitions.Messaging.nint_objc_msgSend_nint (this.Handle, selNumberOfItemsInSection_Handle, section);
			} else {
				return global::ApiDefinitions.Messaging.nint_objc_msgSendSuper_nint (this.SuperHandle, selNumberOfItemsInSection_Handle, section);
			}
		}

		/// <summary>
		/// Returns the frame of one item. A CGRect is returned through memory, so the helper fills
		/// the out variable rather than returning the struct in registers.
		/// </summary>
		[Export("rectForItemAtIndexPath:")]
		public virtual CGRect RectForItemAtIndexPath(NSIndexPath indexPath) {
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			if (IsDirectBinding) {
				// The branch chooses by pointer size. On each path the struct comes back through
				// the out parameter of the stret helper.
				if (IntPtr.Size == 8) {
					CGRect ret;
					global::ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_IntPtr (out ret, this.Handle, selRectForItemAtIndexPath_Handle, indexPath.Handle);
					return ret;
				} else {
					global::ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_IntPtr (out var ret, this.Handle, selRectForItemAtIndexPath_Handle, indexPath.Handle);
					return ret;
				}
			} else if (IntPtr.Size == 8) {
				// Same stret call for subclasses from other assemblies, sent through SuperHandle.
				global::ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_IntPtr (out var ret, this.SuperHandle, selRectForItemAtIndexPath_Handle, indexPath.Handle);
				return ret;
			} else {
				global::ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_IntPtr (out var ret, this.SuperHandle, selRectForItemAtIndexPath_Handle, indexPath.Handle);
				return ret;
			}
		}

		/// <summary>
		/// Frame of a whole section, chosen by its nint index. It uses the same stret pattern as
		/// RectForItemAtIndexPath, with the section passed by value.
		/// </summary>
		[Export("rectForSection:")]
		public virtual CGRect RectForSection(nint section) {
			if (IsDirectBinding) {
				if (IntPtr.Size == 8) {
					CGRect ret;
					global::ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_nint (out ret, this.Handle, selRectForSection_Handle, section);
					return ret;
				} else {
					global::ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_nint (out var ret, this.Handle, selRectForSection_Handle, section);
					return ret;
				}
			} else if (IntPtr.Size == 8) {
				global::ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_nint (out var ret, this.SuperHandle, selRectForSection_Handle, section);
				return ret;
			} else {
				global::ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_nint (out var ret, this.SuperHandle, selRectForSection_Handle, section);
				return ret;
			}
		}

		/// <summary>
		/// Frame of the supplementary view of the given kind in one section. Only the kind string
		/// needs a native copy; the section travels as a plain nint.
		/// </summary>
		[Export("rectForSupplementaryViewWithKind:inSection:")]
		public virtual CGRect RectForSupplementaryViewWithKind(string kind, nint section) {
			if (kind == null)
				throw new ArgumentNullException ("kind");
			// Created before the send and released after it, whichever of the four dispatch paths
			// runs.
			var kindNS = NSString.CreateNative (kind);
			CGRect ret;
			if (IsDirectBinding) {
				if (IntPtr.Size == 8) {
					global::ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_IntPtr_nint (out ret, this.Handle, selRectForSupplementaryViewWithKindInSection_Handle, kindNS, section) ;
				} else {
					global::ApiDefinitions.Messaging.CGRect_objc_msgSend_stret_IntPtr_nint (out ret, this.Handle, selRectForSupplementaryViewWithKindInSection_Handle, kindNS, section);
				}
			} else if (IntPtr.Size == 8) {
				global::ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_IntPtr_nint (out ret, this.SuperHandle, selRectForSupplementaryViewWithKindInSection_Handle, kindNS, section);
			} else {
				global::ApiDefinitions.Messaging.CGRect_objc_msgSendSuper_stret_IntPtr_nint (out ret, this.SuperHandle, selRectForSupplementaryViewWithKindInSection_Handle, kindNS, section);
			}
			// The declared ret has been filled by whichever branch ran, so it is returned only
			// after the kind string is released.
			NSString.ReleaseNative (kindNS);
			return ret;
		}

		/// <summary>
		/// Tells the native view which Objective-C class to create when a cell with this reuse
		/// identifier is dequeued. Both arguments are checked for null because the class handle and
		/// the new NSString are passed as raw pointers.
		/// </summary>
		[Export("registerClass:forCellWithReuseIdentifier:")]
		public virtual void RegisterClass(Class cellClass, string reuseIdentifier) {
			if (cellClass == null)
				throw new ArgumentNullException ("cellClass");
			if (reuseIdentifier == null)
				throw new ArgumentNullException ("reuseIdentifier");
			var reuseIdentifierNS = NSString.CreateNative (reuseIdentifier);
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selRegisterClassForCellWithReuseIdentifier_Handle, cellClass.Handle, reuseIdentifierNS);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selRegisterClassForCellWithReuseIdentifier_Handle, cellClass.Handle, reuseIdentifierNS);
			}
			NSString.ReleaseNative (reuseIdentifierNS);
		}

		/// <summary>
		/// The overload for supplementary views takes three keys: the class to create, the kind,
		/// and the reuse identifier. The two strings are created in that order and released after
		/// the send.
		/// </summary>
		[Export("registerClass:forSupplementaryViewOfKind:withReuseIdentifier:")]
		public virtual void RegisterClass(Class supplementaryViewClass, string kind, string reuseIdentifier) {
			if (supplementaryViewClass == null)
				throw new ArgumentNullException ("supplementaryViewClass");
			if (kind == null)
				throw new ArgumentNullException ("kind");
			if (reuseIdentifier == null)
				throw new ArgumentNullException ("reuseIdentifier");
			var kindNS = NSString.CreateNative (kind);
			var reuseIdentifierNS = NSString.CreateNative (reuseIdentifier);
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr (this.Handle, selRegisterClassForSupplementaryViewOfKindWithReuseIdentifier_Handle, supplementaryViewClass.Handle, kindNS, reuseIdentifierNS);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr (this.SuperHandle, selRegisterClassForSupplementaryViewOfKindWithReuseIdentifier_Handle, supplementaryViewClass.Handle, kindNS, reuseIdentifierNS);
			}
			NSString.ReleaseNative (kindNS);
			NSString.ReleaseNative (reuseIdentifierNS);
		}

		/// <summary>
		/// Registers a nib instead of a class as the source of cells for the identifier. A later
		/// DequeueReusableCellWithIdentifier with the same string is then served from that nib by
		/// the native view.
		/// </summary>
		[Export("registerNib:forCellWithReuseIdentifier:")]
		public virtual void RegisterNib(NSNib cellNib, string identifier) {
			if (cellNib == null)
				throw new ArgumentNullException ("cellNib");
			if (identifier == null)
				throw new ArgumentNullException ("identifier");
			var identifierNS = NSString.CreateNative (identifier);
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_IntPtr (this.Handle, selRegisterNibForCellWithReuseIdentifier_Handle, cellNib.Handle, identifierNS);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selRegisterNibForCellWithReuseIdentifier_Handle, cellNib.Handle, identifierNS);
			}
			NSString.ReleaseNative (identifierNS);
		}

		/// <summary>
		/// The nib overload for supplementary views, following the same three-key pattern as the
		/// class overload above. All three arguments are checked before any native string is
		/// created.
		/// </summary>
		[Export("registerNib:forSupplementaryViewOfKind:withReuseIdentifier:")]
		public virtual void RegisterNib(NSNib supplementaryViewNib, string kind, string reuseIdentifier) {
			if (supplementaryViewNib == null)
				throw new ArgumentNullException ("supplementaryViewNib");
			if (kind == null)
				throw new ArgumentNullException ("kind");
			if (reuseIdentifier == null)
				throw new ArgumentNullException ("reuseIdentifier");
			var kindNS = NSString.CreateNative (kind);
			var reuseIdentifierNS = NSString.CreateNative (reuseIdentifier);
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr (this.Handle, selRegisterNibForSupplementaryViewOfKindWithReuseIdentifier_Handle, supplementaryViewNib.Handle, kindNS, reuseIdentifierNS);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr (this.SuperHandle, selRegisterNibForSupplementaryViewOfKindWithReuseIdentifier_Handle, supplementaryViewNib.Handle, kindNS, reuseIdentifierNS);
			}
			NSString.ReleaseNative (kindNS);
			NSString.ReleaseNative (reuseIdentifierNS);
		}

		/// <summary>
		/// Sends a message with no arguments. The managed side clears no state of its own,
		/// including the cached selection and visible-item arrays.
		/// </summary>
		[Export("reloadData")]
		public virtual void ReloadData() {
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend (this.Handle, selReloadDataHandle);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper (this.SuperHandle, selReloadDataHandle);
			}
		}

		/// <summary>
		/// Scrolls the item into view at the given position. The enum is widened to long first and
		/// then narrowed to int on 32-bit processes, so the value matches the native integer width
		/// on both.
		/// </summary>
		[Export("scrollToItemAtIndexPath:atScrollPosition:animated:")]
		public virtual void ScrollToItemAtIndexPath(NSIndexPath indexPath, EVDANORCollectionViewScrollPosition scrollPosition, bool animated) {
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			if (IsDirectBinding) {
				if (IntPtr.Size == 8) {
					// 64-bit process: the position is sent as an Int64, the native NSInteger width
					// there.
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_Int64_bool (this.Handle, selScrollToItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (long) scrollPosition, animated);
				} else {
					// 32-bit process: the same value is cut to 32 bits, so a position such as 2 is
					// sent as the int 2.
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_int_bool (this.Handle, selScrollToItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (int) (long) scrollPosition, animated);
				}
			} else if (IntPtr.Size == 8) {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_Int64_bool (this.SuperHandle, selScrollToItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (long) scrollPosition, animated);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_int_bool (this.SuperHandle, selScrollToItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (int) (long) scrollPosition, animated);
			}
		}

		/// <summary>
		/// Sends a message with no arguments. Whether any item gets selected is up to the native
		/// side and properties such as AllowsSelection.
		/// </summary>
		[Export("selectAllItems")]
		public virtual void SelectAllItems() {
			if (IsDirectBinding) {
				global::ApiDefinitions.Messaging.void_objc_msgSend (this.Handle, selSelectAllItemsHandle);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper (this.SuperHandle, selSelectAllItemsHandle);
			}
		}

		/// <summary>
		/// Selects the item and may scroll it to the given position. The position goes through the
		/// same long-or-int conversion, chosen by pointer size, as ScrollToItemAtIndexPath.
		/// </summary>
		[Export("selectItemAtIndexPath:atScrollPosition:animated:")]
		public virtual void SelectItemAtIndexPath(NSIndexPath indexPath, EVDANORCollectionViewScrollPosition scrollPosition, bool animated) {
			if (indexPath == null)
				throw new ArgumentNullException ("indexPath");
			if (IsDirectBinding) {
				if (IntPtr.Size == 8) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_Int64_bool (this.Handle, selSelectItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (long) scrollPosition, animated);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr_int_bool (this.Handle, selSelectItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (int) (long) scrollPosition, animated);
				}
			} else if (IntPtr.Size == 8) {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_Int64_bool (this.SuperHandle, selSelectItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (long) scrollPosition, animated);
			} else {
				global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr_int_bool (this.SuperHandle, selSelectItemAtIndexPathAtScrollPositionAnimated_Handle, indexPath.Handle, (int) (long) scrollPosition, animated);
			}
		}

		/// <summary>
		/// Returns the supplementary view for the kind and reuse identifier in one section. The
		/// section is passed last as a nint after the two temporary NSStrings, and GetNSObject
		/// gives null when the native call returns a zero pointer.
		/// </summary>
		[Export("supplementaryViewForKind:reuseIdentifier:inSection:")]
		public virtual EVDANORCollectionViewReusableView SupplementaryViewForKind(string kind, string reuseIdentifier, nint section) {
			if (kind == null)
				throw new ArgumentNullException ("kind");
			if (reuseIdentifier == null)
				throw new ArgumentNullException ("reuseIdentifier");
			var kindNS = NSString.CreateNative (kind);
			var reuseIdentifierNS = NSString.CreateNative (reuseIdentifier);
			EVDANORCollectionViewReusableView ret;
			if (IsDirectBinding) {
				ret = Runtime.GetNSObject<EVDANORCollectionViewReusableView> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_nint (this.Handle, selSupplementaryViewForKindReuseIdentifierInSection_Handle, kindNS, reuseIdentifierNS, section));
			} else {
				ret = Runtime.GetNSObject<EVDANORCollectionViewReusableView> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr_nint (this.SuperHandle, selSupplementaryViewForKindReuseIdentifierInSection_Handle, kindNS, reuseIdentifierNS, section));
			}
			NSString.ReleaseNative (kindNS);
			NSString.ReleaseNative (reuseIdentifierNS);
			return ret;
		}

		/// <summary>
		/// Each read or write goes straight to the native object; nothing is cached on the managed
		/// side, so reads always reflect the native value.
		/// </summary>
		public virtual bool AllowsEmptySelection {
			[Export("allowsEmptySelection")]
			get {
				if (IsDirectBinding) {
					return global::ApiDefinitions.Messaging.bool_objc_msgSend (this.Handle, selAllowsEmptySelectionHandle);
				} else {
					return global::ApiDefinitions.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAllowsEmptySelectionHandle);
				}
			}
			[Export("setAllowsEmptySelection:")]
			set {
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_bool (this.Handle, selSetAllowsEmptySelection_Handle, value);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAllowsEmptySelection_Handle, value);
				}
			}
		}

		/// <summary>
		/// Like AllowsEmptySelection, a plain native flag that is read and written through the
		/// getter and setter messages with no managed copy.
		/// </summary>
		public virtual bool AllowsSelection {
			[Export("allowsSelection")]
			get {
				if (IsDirectBinding) {
					return global::ApiDefinitions.Messaging.bool_objc_msgSend (this.Handle, selAllowsSelectionHandle);
				} else {
					return global::ApiDefinitions.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAllowsSelectionHandle);
				}
			}
			[Export("setAllowsSelection:")]
			set {
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_bool (this.Handle, selSetAllowsSelection_Handle, value);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAllowsSelection_Handle, value);
				}
			}
		}

		/// <summary>
		/// A native flag with no managed cache. The getter and setter pick the direct or super send
		/// in the same way as the other methods.
		/// </summary>
		public virtual bool AnimatesSelection {
			[Export("animatesSelection")]
			get {
				if (IsDirectBinding) {
					return global::ApiDefinitions.Messaging.bool_objc_msgSend (this.Handle, selAnimatesSelectionHandle);
				} else {
					return global::ApiDefinitions.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAnimatesSelectionHandle);
				}
			}
			[Export("setAnimatesSelection:")]
			set {
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_bool (this.Handle, selSetAnimatesSelection_Handle, value);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAnimatesSelection_Handle, value);
				}
			}
		}

		/// <summary>
		/// The color the native object stores is held in a managed field as well, unless the newer
		/// reference counting mode is on. That keeps the managed wrapper referenced for as long as
		/// this view wrapper lives.
		/// </summary>
		public virtual NSColor BackgroundColor {
			[Export("backgroundColor", ArgumentSemantic.Copy)]
			get {
				NSColor ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSColor> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selBackgroundColorHandle));
				} else {
					ret = Runtime.GetNSObject<NSColor> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selBackgroundColorHandle));
				}
				// Reads also update the cached field, so after a read the field holds the wrapper
				// most recently returned by the native getter.
				if (!NSObject.IsNewRefcountEnabled ()) __mt_BackgroundColor_var = ret; return ret;
			}
			[Export("setBackgroundColor:", ArgumentSemantic.Copy)]
			set {
				// Null is rejected, so the background color cannot be cleared through this setter.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetBackgroundColor_Handle, value.Handle);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetBackgroundColor_Handle, value.Handle);
				}
				if (!NSObject.IsNewRefcountEnabled ()) __mt_BackgroundColor_var = value;
			}
		}
		/// <summary>
		/// Holds the last background color read or written while the newer reference counting mode
		/// is off. Dispose clears it.
		/// </summary>
		object __mt_BackgroundColor_var;

		/// <summary>
		/// Same pattern as BackgroundColor. The layout wrapper is cached on read and on write when
		/// the newer reference counting mode is off, and a null layout is rejected.
		/// </summary>
		public virtual EVDANORCollectionViewLayout CollectionViewLayout {
			[Export("collectionViewLayout", ArgumentSemantic.Copy)]
			get {
				EVDANORCollectionViewLayout ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<EVDANORCollectionViewLayout> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selCollectionViewLayoutHandle));
				} else {
					ret = Runtime.GetNSObject<EVDANORCollectionViewLayout> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selCollectionViewLayoutHandle));
				}
				if (!NSObject.IsNewRefcountEnabled ()) __mt_CollectionViewLayout_var = ret; return ret;
			}
			[Export("setCollectionViewLayout:", ArgumentSemantic.Copy)]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetCollectionViewLayout_Handle, value.Handle);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetCollectionViewLayout_Handle, value.Handle);
				}
				if (!NSObject.IsNewRefcountEnabled ()) __mt_CollectionViewLayout_var = value;
			}
		}
		object __mt_CollectionViewLayout_var;

		/// <summary>
		/// The native property has assign semantics, so the native object does not retain the data
		/// source. The managed field is therefore updated on every read and write in every
		/// reference counting mode, together with MarkDirty, so the data source is not collected
		/// while the view uses it.
		/// </summary>
		public virtual EVDANORCollectionViewDataSource DataSource {
			[Export("dataSource", ArgumentSemantic.Assign)]
			get {
				EVDANORCollectionViewDataSource ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<EVDANORCollectionViewDataSource> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selDataSourceHandle));
				} else {
					ret = Runtime.GetNSObject<EVDANORCollectionViewDataSource> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDataSourceHandle));
				}
				// Even a read replaces the cached reference, so the field tracks whatever object
				// the native side now reports.
				MarkDirty (); __mt_DataSource_var = ret; return ret;
			}
			[Export("setDataSource:", ArgumentSemantic.Assign)]
			set {
				// Null is rejected, so once set, the data source cannot be cleared through this
				// property.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDataSource_Handle, value.Handle);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDataSource_Handle, value.Handle);
				}
				MarkDirty (); __mt_DataSource_var = value;
			}
		}
		/// <summary>
		/// The only managed reference that keeps the data source alive on this view's side, because
		/// the native property does not retain it.
		/// </summary>
		object __mt_DataSource_var;

		public EVDANORCollectionViewDelegate Delegate {
			// This is a typed view of WeakDelegate. If the native delegate is not an
			// ValleLioDelegate, this returns null even though a delegate is set.
			get { return WeakDelegate as EVDANORCollectionViewDelegate; }
			// Setting goes through WeakDelegate, so the native send, MarkDirty and the cached
			// reference behave the same as for an untyped delegate.
			set { WeakDelegate = value; }
		}

		/// <summary>
		/// A native flag read and written through its own getter and setter messages, with no
		/// managed caching.
		/// </summary>
		public virtual bool DrawsBackground {
			[Export("drawsBackground")]
			get {
				if (IsDirectBinding) {
					return global::ApiDefinitions.Messaging.bool_objc_msgSend (this.Handle, selDrawsBackgroundHandle);
				} else {
					return global::ApiDefinitions.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDrawsBackgroundHandle);
				}
			}
			[Export("setDrawsBackground:")]
			set {
				if (IsDirectBinding) {
					global::ApiDefinitions.Messaging.void_objc_msgSend_bool (this.Handle, selSetDrawsBackground_Handle, value);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDrawsBackground_Handle, value);
				}
			}
		}

		/// <summary>
		/// Selected items come back as a managed NSObject array converted from the native array.
		/// The array is cached in a field only when the newer reference counting mode is off.
		/// </summary>
		public virtual NSObject[] IndexPathsForSelectedItems {
			[Export("indexPathsForSelectedItems")]
			get {
				NSObject[] ret;
				if (IsDirectBinding) {
					ret = NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selIndexPathsForSelectedItemsHandle));
				} else {
					ret = NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selIndexPathsForSelectedItemsHandle));
				}
				if (!NSObject.IsNewRefcountEnabled ()) __mt_IndexPathsForSelectedItems_var = ret; return ret;
			}
		}
		object __mt_IndexPathsForSelectedItems_var;

		/// <summary>
		/// Same conversion and caching as IndexPathsForSelectedItems. Each read builds a new
		/// managed array from the current native result.
		/// </summary>
		public virtual NSObject[] IndexPathsForVisibleItems {
			[Export("indexPathsForVisibleItems")]
			get {
				NSObject[] ret;
				if (IsDirectBinding) {
					ret = NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selIndexPathsForVisibleItemsHandle));
				} else {
					ret = NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selIndexPathsForVisibleItemsHandle));
				}
				if (!NSObject.IsNewRefcountEnabled ()) __mt_IndexPathsForVisibleItems_var = ret; return ret;
			}
		}
		object __mt_IndexPathsForVisibleItems_var;

		/// <summary>
		/// Read-only count, returned as a nint of native width with no caching.
		/// </summary>
		public virtual nint NumberOfSections {
			[Export("numberOfSections")]
			get {
				if (IsDirectBinding) {
					return global::ApiDefinitions.Messaging.nint_objc_msgSend (this.Handle, selNumberOfSectionsHandle);
				} else {
					return global::ApiDefinitions.Messaging.nint_objc_msgSendSuper (this.SuperHandle, selNumberOfSectionsHandle);
				}
			}
		}

		/// <summary>
		/// The cells come back as NSObject, so callers cast each one to ValleLioCell.
		/// </summary>
		public virtual NSObject[] VisibleCells {
			[Export("visibleCells")]
			get {
				NSObject[] ret;
				if (IsDirectBinding) {
					ret = NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selVisibleCellsHandle));
				} else {
					ret = NSArray.ArrayFromHandle<NSObject> (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selVisibleCellsHandle));
				}
				// The array is stored only when the newer reference counting mode is off, like the
				// other array properties.
				if (!NSObject.IsNewRefcountEnabled ()) __mt_VisibleCells_var = ret; return ret;
			}
		}
		object __mt_VisibleCells_var;

		/// <summary>
		/// CGSize is returned directly by the CGSize helper rather than through an out parameter,
		/// unlike the CGRect methods in this class.
		/// </summary>
		public virtual CGSize VisibleSize {
			[Export("visibleSize", ArgumentSemantic.Assign)]
			get {
				if (IsDirectBinding) {
					if (IntPtr.Size == 8) {
						return global::ApiDefinitions.Messaging.CGSize_objc_msgSend (this.Handle, selVisibleSizeHandle);
					} else {
						return global::ApiDefinitions.Messaging.CGSize_objc_msgSend (this.Handle, selVisibleSizeHandle);
					}
				} else if (IntPtr.Size == 8) {
					return global::ApiDefinitions.Messaging.CGSize_objc_msgSendSuper (this.SuperHandle, selVisibleSizeHandle);
				} else {
					return global::ApiDefinitions.Messaging.CGSize_objc_msgSendSuper (this.SuperHandle, selVisibleSizeHandle);
				}
			}
		}

		/// <summary>
		/// Untyped delegate. Like DataSource, it uses assign semantics and keeps its managed
		/// reference, with MarkDirty, in every reference counting mode, because the native side
		/// does not retain it.
		/// </summary>
		public virtual NSObject WeakDelegate {
			[Export("delegate", ArgumentSemantic.Assign)]
			get {
				NSObject ret;
				if (IsDirectBinding) {
					// GetNSObject is used without a type argument, so whatever class the native
					// delegate has is wrapped as a general NSObject; Delegate then applies the
					// typed cast.
					ret = Runtime.GetNSObject (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, selDelegateHandle));
				} else {
					ret = Runtime.GetNSObject (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDelegateHandle));
				}
				MarkDirty (); __mt_WeakDelegate_var = ret; return ret;
			}
			[Export("setDelegate:", ArgumentSemantic.Assign)]
			set {
				if (IsDirectBinding) {
					// Unlike the other setters, null is allowed here and sent as a zero pointer,
					// which clears the native delegate.
					global::ApiDefinitions.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDelegate_Handle, value == null ? IntPtr.Zero : value.Handle);
				} else {
					global::ApiDefinitions.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDelegate_Handle, value == null ? IntPtr.Zero : value.Handle);
				}
				// Stores the given value, null included, so clearing the delegate also drops the
				// managed reference.
				MarkDirty (); __mt_WeakDelegate_var = value;
			}
		}
		/// <summary>
		/// Keeps the delegate's wrapper reachable while it is set, because the native property does
		/// not retain it.
		/// </summary>
		object __mt_WeakDelegate_var;

		/// <summary>
		/// Lets the base class release the native object first, then drops the cached managed
		/// references.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// The cached fields are cleared only when the base dispose has left the handle at
			// zero. If the handle is still set, the references are kept so that objects the native
			// side may still use stay reachable.
			if (Handle == IntPtr.Zero) {
				__mt_BackgroundColor_var = null;
				__mt_CollectionViewLayout_var = null;
				__mt_DataSource_var = null;
				__mt_IndexPathsForSelectedItems_var = null;
				__mt_IndexPathsForVisibleItems_var = null;
				__mt_VisibleCells_var = null;
				__mt_WeakDelegate_var = null;
			}
		}

		/// <summary>
		/// Each selector is registered with the Objective-C runtime once, when the type is
		/// initialized, and the handle is reused by every send in this class, so no selector lookup
		/// runs per call.
		/// </summary>
		static readonly IntPtr selAllowsEmptySelectionHandle = Selector.GetHandle ("allowsEmptySelection");
		static readonly IntPtr selAllowsSelectionHandle = Selector.GetHandle ("allowsSelection");
		static readonly IntPtr selAnimatesSelectionHandle = Selector.GetHandle ("animatesSelection");
		static readonly IntPtr selBackgroundColorHandle = Selector.GetHandle ("backgroundColor");
		static readonly IntPtr selCellForItemAtIndexPath_Handle = Selector.GetHandle ("cellForItemAtIndexPath:");
		static readonly IntPtr selCollectionViewLayoutHandle = Selector.GetHandle ("collectionViewLayout");
		static readonly IntPtr selDataSourceHandle = Selector.GetHandle ("dataSource");
		static readonly IntPtr selDelegateHandle = Selector.GetHandle ("delegate");
		static readonly IntPtr selDequeueReusableCellWithIdentifier_Handle = Selector.GetHandle ("dequeueReusableCellWithIdentifier:");
		static readonly IntPtr selDequeueReusableSupplementaryViewOfKindWithReuseIdentifer_Handle = Selector.GetHandle ("dequeueReusableSupplementaryViewOfKind:withReuseIdentifer:");
		static readonly IntPtr selDeselectAllItemsHandle = Selector.GetHandle ("deselectAllItems");
		static readonly IntPtr selDrawsBackgroundHandle = Selector.GetHandle ("drawsBackground");
		static readonly IntPtr selIndexesForSectionsInRect_Handle = Selector.GetHandle ("indexesForSectionsInRect:");
		static readonly IntPtr selIndexPathForCell_Handle = Selector.GetHandle ("indexPathForCell:");
		static readonly IntPtr selIndexPathForItemAtPoint_Handle = Selector.GetHandle ("indexPathForItemAtPoint:");
		static readonly IntPtr selIndexPathsForItemsInRect_Handle = Selector.GetHandle ("indexPathsForItemsInRect:");
		static readonly IntPtr selIndexPathsForSelectedItemsHandle = Selector.GetHandle ("indexPathsForSelectedItems");
		static readonly IntPtr selIndexPathsForVisibleItemsHandle = Selector.GetHandle ("indexPathsForVisibleItems");
		static readonly IntPtr selNumberOfItemsInSection_Handle = Selector.GetHandle ("numberOfItemsInSection:");
		static readonly IntPtr selNumberOfSectionsHandle = Selector.GetHandle ("numberOfSections");
		static readonly IntPtr selRectForItemAtIndexPath_Handle = Selector.GetHandle ("rectForItemAtIndexPath:");
		static readonly IntPtr selRectForSection_Handle = Selector.GetHandle ("rectForSection:");
		static readonly IntPtr selRectForSupplementaryViewWithKindInSection_Handle = Selector.GetHandle ("rectForSupplementaryViewWithKind:inSection:");
		static readonly IntPtr selRegisterClassForCellWithReuseIdentifier_Handle = Selector.GetHandle ("registerClass:forCellWithReuseIdentifier:");
		static readonly IntPtr selRegisterClassForSupplementaryViewOfKindWithReuseIdentifier_Handle = Selector.GetHandle ("registerClass:forSupplementaryViewOfKind:withReuseIdentifier:");
		static readonly IntPtr selRegisterNibForCellWithReuseIdentifier_Handle = Selector.GetHandle ("registerNib:forCellWithReuseIdentifier:");
		static readonly IntPtr selRegisterNibForSupplementaryViewOfKindWithReuseIdentifier_Handle = Selector.GetHandle ("registerNib:forSupplementaryViewOfKind:withReuseIdentifier:");
		static readonly IntPtr selReloadDataHandle = Selector.GetHandle ("reloadData");
		static readonly IntPtr selScrollToItemAtIndexPathAtScrollPositionAnimated_Handle = Selector.GetHandle ("scrollToItemAtIndexPath:atScrollPosition:animated:");
		static readonly IntPtr selSelectAllItemsHandle = Selector.GetHandle ("selectAllItems");
		static readonly IntPtr selSelectItemAtIndexPathAtScrollPositionAnimated_Handle = Selector.GetHandle ("selectItemAtIndexPath:atScrollPosition:animated:");
		static readonly IntPtr selSetAllowsEmptySelection_Handle = Selector.GetHandle ("setAllowsEmptySelection:");
		static readonly IntPtr selSetAllowsSelection_Handle = Selector.GetHandle ("setAllowsSelection:");
		static readonly IntPtr selSetAnimatesSelection_Handle = Selector.GetHandle ("setAnimatesSelection:");
		static readonly IntPtr selSetBackgroundColor_Handle = Selector.GetHandle ("setBackgroundColor:");
		static readonly IntPtr selSetCollectionViewLayout_Handle = Selector.GetHandle ("setCollectionViewLayout:");
		static readonly IntPtr selSetDataSource_Handle = Selector.GetHandle ("setDataSource:");
		static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle ("setDelegate:");
		static readonly IntPtr selSetDrawsBackground_Handle = Selector.GetHandle ("setDrawsBackground:");
		static readonly IntPtr selSupplementaryViewForKindReuseIdentifierInSection_Handle = Selector.GetHandle ("supplementaryViewForKind:reuseIdentifier:inSection:");
		static readonly IntPtr selVisibleCellsHandle = Selector.GetHandle ("visibleCells");
		static readonly IntPtr selVisibleSizeHandle = Selector.GetHandle ("visibleSize");
	}
}
