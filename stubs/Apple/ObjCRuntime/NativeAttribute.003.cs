// Stand-in for ObjCRuntime.NativeAttribute: marks 003_EVDANOR's enums that are NSInteger-sized natively.
using System;

namespace ObjCRuntime
{
	[AttributeUsage (AttributeTargets.Enum)]
	public sealed partial class NativeAttribute : Attribute
	{
		public NativeAttribute () { }
		public NativeAttribute (string convertToManaged) { }
	}
}
