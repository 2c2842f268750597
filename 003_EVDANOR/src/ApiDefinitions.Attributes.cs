using System;

namespace ObjCRuntime
{
	// The attributes of the binding definitions (the interfaces marked [BaseType] or [Category]).
	// They describe the native API that the bound classes beside them were made from; nothing
	// reads them at run time.

	[AttributeUsage (AttributeTargets.Interface)]
	sealed class BaseTypeAttribute : Attribute
	{
		public BaseTypeAttribute (Type t) { BaseType = t; }
		public Type BaseType { get; }
		public string Name { get; set; }
		public Type [] Events { get; set; }
		public string [] Delegates { get; set; }
	}

	[AttributeUsage (AttributeTargets.Interface)]
	sealed class CategoryAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property)]
	sealed class StaticAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	sealed class NullAllowedAttribute : Attribute
	{
	}
}
