/*
 * Exposes four native string constants as lazily cached NSString properties, looked up by symbol
 * name in the process image (the "__Internal" library). Each getter checks its private backing
 * field and does the symbol lookup on the first read. Later reads return the stored instance.
 */
using System.CodeDom.Compiler;

using CoreAnimation;
using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;

namespace EVDANOR
{
	public static class Constants
	{
		/// <summary>
		/// Backing cache for the footer-kind constant, null until the property below is first read.
		/// </summary>
		static NSString _ValleLioGridLayoutFooterKind;
		[Field("ValleLioGridLayoutFooterKind", "__Internal")]
		public static NSString EVDANORCollectionViewGridLayoutFooterKind
		{
			get
			{
				// Only a null field triggers the lookup, so a null result is not remembered and
				// the next read looks the symbol up again.
				if (_ValleLioGridLayoutFooterKind == null)
					_ValleLioGridLayoutFooterKind = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "ValleLioGridLayoutFooterKind");
				return _ValleLioGridLayoutFooterKind;
			}
		}
		
		static NSString _ValleLioGridLayoutHeaderKind;
		/// <summary>
		/// The symbol named in the Field attribute and the string passed to GetStringConstant are
		/// the same, so changing one without the other makes them disagree.
		/// </summary>
		[Field("ValleLioGridLayoutHeaderKind", "__Internal")]
		public static NSString EVDANORCollectionViewGridLayoutHeaderKind
		{
			get
			{
				if (_ValleLioGridLayoutHeaderKind == null)
					_ValleLioGridLayoutHeaderKind = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "ValleLioGridLayoutHeaderKind");
				return _ValleLioGridLayoutHeaderKind;
			}
		}
		
		static NSString _ValleLioListLayoutFooterKind;
		[Field("ValleLioListLayoutFooterKind", "__Internal")]
		public static NSString EVDANORCollectionViewListLayoutFooterKind
		{
			get
			{
				if (_ValleLioListLayoutFooterKind == null)
					_ValleLioListLayoutFooterKind = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "ValleLioListLayoutFooterKind");
				return _ValleLioListLayoutFooterKind;
			}
		}
		
		static NSString _ValleLioListLayoutHeaderKind;
		[Field("ValleLioListLayoutHeaderKind", "__Internal")]
		public static NSString EVDANORCollectionViewListLayoutHeaderKind
		{
			get
			{
				if (_ValleLioListLayoutHeaderKind == null)
					_ValleLioListLayoutHeaderKind = Dlfcn.GetStringConstant(Libraries.__Internal.Handle, "ValleLioListLayoutHeaderKind");
				return _ValleLioListLayoutHeaderKind;
			}
		}
	}
}
