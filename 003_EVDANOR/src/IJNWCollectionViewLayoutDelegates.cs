using System;
using CoreGraphics; using Foundation; using ObjCRuntime;

namespace EVDANOR
{
	/// <summary>
	/// The public parts of the layout delegate protocols. Their members are all optional: the model
	/// classes hold them, and the extension methods send them to a native object behind the
	/// interface.
	/// </summary>
	[Protocol (Name = "EVDANORCollectionViewGridLayoutDelegate", WrapperType = typeof (EVDANORCollectionViewGridLayoutDelegateWrapper))]
	public partial interface IJNWCollectionViewGridLayoutDelegate : INativeObject, IDisposable
	{
	}

	[Protocol (Name = "EVDANORCollectionViewListLayoutDelegate", WrapperType = typeof (EVDANORCollectionViewListLayoutDelegateWrapper))]
	public partial interface IJNWCollectionViewListLayoutDelegate : INativeObject, IDisposable
	{
	}
}
