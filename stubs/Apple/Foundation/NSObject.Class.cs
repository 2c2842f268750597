// Stand-in for Foundation.NSObject.Class: the object's class, found again by its registered name (so a
// native stand-in can make instances of a class registered with it).
using System;
using ObjCRuntime;

namespace Foundation
{
	public partial class NSObject
	{
		public Class Class => new Class (GetType ());
	}
}
