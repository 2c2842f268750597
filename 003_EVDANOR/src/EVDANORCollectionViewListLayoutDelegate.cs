/*
 * Lets managed code call and implement the list-layout delegate protocol, which supplies row
 * heights by index path and header and footer heights by section. Extension methods on
 * IJNWCollectionViewListLayoutDelegate send each selector to the native receiver and return the
 * nfloat it answers. The wrapper type represents a conforming native object with no managed
 * subclass. The model class is what an app subclasses, overriding exported methods whose base
 * bodies only throw; EVDANORCollectionViewListLayout's Delegate property is typed to that model
 * class.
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
        public static class EVDANORCollectionViewListLayoutDelegate_Extensions
        {
                /// <summary>
                /// Both arguments are checked because both handles travel with the message; the
                /// answer is the height of the row at indexPath.
                /// </summary>
                public static nfloat HeightForRowAtIndexPath (this IJNWCollectionViewListLayoutDelegate This, EVDANORCollectionView collectionView, NSIndexPath indexPath)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        if (indexPath == null)
                                throw new ArgumentNullException ("indexPath");
                        return global::ApiDefinitions.Messaging.nfloat_objc_msgSend_IntPtr_IntPtr (This.Handle, Selector.GetHandle ("collectionView:heightForRowAtIndexPath:"), collectionView.Handle, indexPath.Handle);
                }

                /// <summary>
                /// Sends the same selector as the grid delegate's header query, so one native
                /// object that implements it answers both layouts.
                /// </summary>
                public static nfloat HeightForHeaderInSection (this IJNWCollectionViewListLayoutDelegate This, EVDANORCollectionView collectionView, nint index)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        return global::ApiDefinitions.Messaging.nfloat_objc_msgSend_IntPtr_nint (This.Handle, Selector.GetHandle ("collectionView:heightForHeaderInSection:"), collectionView.Handle, index);
                }

                /// <summary>
                /// Footer counterpart of the header query; it checks only collectionView, since
                /// index is a plain number.
                /// </summary>
                public static nfloat HeightForFooterInSection (this IJNWCollectionViewListLayoutDelegate This, EVDANORCollectionView collectionView, nint index)
                {
                        if (collectionView == null)
                                throw new ArgumentNullException ("collectionView");
                        return global::ApiDefinitions.Messaging.nfloat_objc_msgSend_IntPtr_nint (This.Handle, Selector.GetHandle ("collectionView:heightForFooterInSection:"), collectionView.Handle, index);
                }
        }

        partial interface IJNWCollectionViewListLayoutDelegate 
        {
        }

        /// <summary>
        /// Represents a native object that adopts the list protocol without a managed subclass, so
        /// the extension methods can reach it through the interface.
        /// </summary>
        internal sealed unsafe class EVDANORCollectionViewListLayoutDelegateWrapper : BaseWrapper, IJNWCollectionViewListLayoutDelegate
        {
                public EVDANORCollectionViewListLayoutDelegateWrapper (IntPtr handle) : base (handle, false)
                {
                }

                /// <summary>
                /// Kept by the linker together with the type, since nothing here calls it by name.
                /// </summary>
                [Preserve (Conditional = true)]
                public EVDANORCollectionViewListLayoutDelegateWrapper (IntPtr handle, bool owns) : base (handle, owns)
                {
                }
        }

        /// <summary>
        /// Apps subclass this and override only the heights they supply; the base bodies throw.
        /// </summary>
        [Register ("EVDANORCollectionViewListLayoutDelegate", false)]
        [Model, Protocol]
        public class EVDANORCollectionViewListLayoutDelegate : NSObject, IJNWCollectionViewListLayoutDelegate
        {
                [EditorBrowsable(EditorBrowsableState.Advanced)]
                [Export ("init")]
                public EVDANORCollectionViewListLayoutDelegate ()
                        : base (NSObjectFlag.Empty)
                {
                        // false for any subclass outside the binding assembly, which then sends
                        // init to the native superclass through SuperHandle instead of to itself.
                        IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
                        if (IsDirectBinding) {
                                InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");	
                        } else {
                                InitializeHandle (global::ApiDefinitions.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
                        }
                }
                
                /// <summary>
                /// Lets a subclass run its own native initialisation, since this path sends no
                /// init.
                /// </summary>
                [EditorBrowsable(EditorBrowsableState.Advanced)]
                protected EVDANORCollectionViewListLayoutDelegate (NSObjectFlag t)
                        : base (t)
                {
                        IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
                }
        
                /// <summary>
                /// Wraps an existing native object from its handle.
                /// </summary>
                [EditorBrowsable(EditorBrowsableState.Advanced)]
                protected internal EVDANORCollectionViewListLayoutDelegate (IntPtr handle) : base (handle)
                {
                        IsDirectBinding = (GetType ().Assembly == global::ApiDefinitions.Messaging.this_assembly);
                }


        // -(nfloat)collectionView:(EVDANORCollectionView *)collectionView
        //      heightForRowAtIndexPath:(NSIndexPath *)indexPath;
                [Export ("collectionView:heightForRowAtIndexPath:")]
                public virtual nfloat HeightForRowAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
                {
                        // Base throws; an override must return the row height without calling
                        // base.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }

        // -(nfloat)collectionView:(EVDANORCollectionView *)collectionView
        //      heightForHeaderInSection:(NSInteger)index;
                [Export ("collectionView:heightForHeaderInSection:")]
                public virtual nfloat HeightForHeaderInSection (EVDANORCollectionView collectionView, nint index)
                {
                        // Base throws; an override returns the header height for section index.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }

        // -(nfloat)collectionView:(EVDANORCollectionView *)collectionView
        //      heightForFooterInSection:(NSInteger)index;
                [Export ("collectionView:heightForFooterInSection:")]
                public virtual nfloat HeightForFooterInSection (EVDANORCollectionView collectionView, nint index)
                {
                        // Base throws; an override returns the footer height for section index.
                        throw new You_Should_Not_Call_base_In_This_Method ();
                }
        }
}
