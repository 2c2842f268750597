/*
 * Lets managed code both call and implement the grid-layout delegate protocol used with
 * EVDANORCollectionView. The extension methods send each protocol selector straight to the native
 * object behind any IJNWCollectionViewGridLayoutDelegate, and return the CGSize, nfloat or
 * NSEdgeInsets that the native side answers. The wrapper class gives a managed face to a native
 * object that conforms to the protocol but does not derive from the model class. The model class
 * is the one an app subclasses: every exported method throws in its base form, so each answer
 * comes from an override.
 */
using System;
using System.ComponentModel;
using Foundation;
using ObjCRuntime;
using AppKit;
using CoreGraphics;
using CoreAnimation;

namespace EVDANOR
{
        public static class EVDANORCollectionViewGridLayoutDelegate_Extensions
        {
                /// <summary>
                /// Sends sizeForItemInCollectionView: to the native receiver and returns the CGSize
                /// it answers. collectionView must not be null, because its Handle is the message
                /// argument.
                /// </summary>
                public static CGSize SizeForItemInCollectionView (this IJNWCollectionViewGridLayoutDelegate This, EVDANORCollectionView collectionView)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        if (IntPtr.Size == 8)
                                return global::ApiDefinitions.Messaging.CGSize_objc_msgSend_IntPtr (This.Handle, Selector.GetHandle ("sizeForItemInCollectionView:"), collectionView.Handle);
                        else
                                return global::ApiDefinitions.Messaging.CGSize_objc_msgSend_IntPtr (This.Handle, Selector.GetHandle ("sizeForItemInCollectionView:"), collectionView.Handle);
                }

                /// <summary>
                /// Asks the receiver for the header height of section index through
                /// collectionView:heightForHeaderInSection:. The nint crosses as an NSInteger, so
                /// its width follows the process: 64 bits in a 64-bit one.
                /// </summary>
                public static nfloat heightForHeaderInSection (this IJNWCollectionViewGridLayoutDelegate This, EVDANORCollectionView collectionView, nint index)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        return global::ApiDefinitions.Messaging.nfloat_objc_msgSend_IntPtr_nint (This.Handle, Selector.GetHandle ("collectionView:heightForHeaderInSection:"), collectionView.Handle, index);
                }

                /// <summary>
                /// Same shape as the header query, but sends the footer selector, so the two
                /// heights for one section come from separate calls.
                /// </summary>
                public static nfloat heightForFooterInSection (this IJNWCollectionViewGridLayoutDelegate This, EVDANORCollectionView collectionView, nint index)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        return global::ApiDefinitions.Messaging.nfloat_objc_msgSend_IntPtr_nint (This.Handle, Selector.GetHandle ("collectionView:heightForFooterInSection:"), collectionView.Handle, index);
                }

                /// <summary>
                /// Both collectionView and collectionViewLayout are checked, since both handles are
                /// sent along with the section number.
                /// </summary>
                public static NSEdgeInsets insetForSectionAtIndex (this IJNWCollectionViewGridLayoutDelegate This, EVDANORCollectionView collectionView, EVDANORCollectionViewGridLayout collectionViewLayout, nint section)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        if (collectionViewLayout == null)
                                throw new ArgumentNullException ("collectionViewLayout");
                        // NSEdgeInsets comes back through an out parameter of the struct-returning
                        // message form rather than by value, so ret is declared first and returned
                        // only after the call has filled it.
                        NSEdgeInsets ret;
                        if (IntPtr.Size == 8)
                                global::ApiDefinitions.Messaging.NSEdgeInsets_objc_msgSend_stret_IntPtr_IntPtr_nint (out ret, This.Handle, Selector.GetHandle ("collectionView:layout:insetForSectionAtIndex:"), collectionView.Handle, collectionViewLayout.Handle, section);
                        else
                                global::ApiDefinitions.Messaging.NSEdgeInsets_objc_msgSend_stret_IntPtr_IntPtr_nint (out ret, This.Handle, Selector.GetHandle ("collectionView:layout:insetForSectionAtIndex:"), collectionView.Handle, collectionViewLayout.Handle, section);
                        return ret;
                }
        }

        partial interface IJNWCollectionViewGridLayoutDelegate 
        {
        }

        /// <summary>
        /// Stands for a native object that adopts the protocol but has no managed subclass of its
        /// own, so the extension methods above can reach it through the interface.
        /// </summary>
        internal sealed unsafe class EVDANORCollectionViewGridLayoutDelegateWrapper : BaseWrapper, IJNWCollectionViewGridLayoutDelegate
        {
                /// <summary>
                /// The single-argument form passes owns as false to BaseWrapper.
                /// </summary>
                public EVDANORCollectionViewGridLayoutDelegateWrapper (IntPtr handle) : base (handle, false)
                {
                }

                /// <summary>
                /// Preserve with Conditional true keeps this constructor whenever the linker keeps
                /// the type, as nothing here calls it by name.
                /// </summary>
                [Preserve (Conditional = true)]
                public EVDANORCollectionViewGridLayoutDelegateWrapper (IntPtr handle, bool owns) : base (handle, owns)
                {
                }
        }

        /// <summary>
        /// Subclass this and override the exported methods an app needs; the base bodies only
        /// throw.
        /// </summary>
        [Register ("EVDANORCollectionViewGridLayoutDelegate", false)]
        [Model, Protocol]
        public class EVDANORCollectionViewGridLayoutDelegate : NSObject, IJNWCollectionViewGridLayoutDelegate
        {
                [EditorBrowsable(EditorBrowsableState.Advanced)]
                [Export ("init")]
                public EVDANORCollectionViewGridLayoutDelegate ()
                        : base (NSObjectFlag.Empty)
                {
                        // IsDirectBinding is true only when the runtime type sits in the assembly
                        // that Messaging.this_assembly names. An app subclass lives in another
                        // assembly and gets false.
                        IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
                        if (IsDirectBinding) {
                                // A direct instance sends init to its own handle. A subclass sends
                                // init to SuperHandle through objc_msgSendSuper, so the native
                                // superclass's init runs instead of any init the subclass exports
                                // itself. Either way, InitializeHandle adopts the returned
                                // pointer.
                                InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");	
                        } else {
                                InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
                        }
                }
                
                /// <summary>
                /// Takes an NSObjectFlag so a subclass can run its own native initialisation
                /// without this class sending init first.
                /// </summary>
                [EditorBrowsable(EditorBrowsableState.Advanced)]
                protected EVDANORCollectionViewGridLayoutDelegate (NSObjectFlag t)
                        : base (t)
                {
                        IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
                }
        
                /// <summary>
                /// Wraps a native object that already exists, from its handle, and sends no init.
                /// </summary>
                [EditorBrowsable(EditorBrowsableState.Advanced)]
                protected internal EVDANORCollectionViewGridLayoutDelegate (IntPtr handle) : base (handle)
                {
                        IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
                }


        // -(CGSize)sizeForItemInCollectionView:(EVDANORCollectionView *)collectionView;
                [Export ("sizeForItemInCollectionView:")]
                public virtual CGSize SizeForItemInCollectionView (EVDANORCollectionView collectionView)
                {
                        // The base version throws, so an override must compute the size itself and
                        // never call base.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }

        // -(nfloat)collectionView:(EVDANORCollectionView *)collectionView
        //      heightForHeaderInSection:(NSInteger)index;
                [Export ("collectionView:heightForHeaderInSection:")]
                public virtual nfloat heightForHeaderInSection (EVDANORCollectionView collectionView, nint index)
                {
                        // An override returns the header height for section index and must not
                        // call base.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }

        // -(nfloat)collectionView:(EVDANORCollectionView *)collectionView
        //      heightForFooterInSection:(NSInteger)index;
                [Export ("collectionView:heightForFooterInSection:")]
                public virtual nfloat heightForFooterInSection (EVDANORCollectionView collectionView, nint index)
                {
                        // An override returns the footer height for section index and must not
                        // call base.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }

        // -(NSEdgeInsets)collectionView:(EVDANORCollectionView *)collectionView
        //      layout:(EVDANORCollectionViewGridLayout *)collectionViewLayout
        //      insetForSectionAtIndex:(NSInteger)section;
                [Export ("collectionView:layout:insetForSectionAtIndex:")]
                public virtual NSEdgeInsets insetForSectionAtIndex (EVDANORCollectionView collectionView, EVDANORCollectionViewGridLayout collectionViewLayout, nint section)
                {
                        // An override returns the insets for section and must not call base, or
                        // the exception escapes to the caller.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }
        }
}
