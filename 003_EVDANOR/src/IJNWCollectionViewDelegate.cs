using System;
using CoreGraphics; using Foundation; using ObjCRuntime;

namespace EVDANOR
{
	/// <summary>
	/// The collection view's delegate protocol. Every member is optional; the model class
	/// EVDANORCollectionViewDelegate holds them, and the extension methods send them to a native
	/// object behind the interface.
	/// </summary>
	[Protocol (Name = "EVDANORCollectionViewDelegate", WrapperType = typeof (EVDANORCollectionViewDelegateWrapper))]
	public interface IJNWCollectionViewDelegate : INativeObject, IDisposable
	{
	}
}
