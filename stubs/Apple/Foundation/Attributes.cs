// Stand-in for Foundation's registration attributes (Register, Export, Outlet, Action, Connect, Preserve, Model, Protocol).
using System;
using ObjCRuntime;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Enum)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute () { }
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }
		public string Name { get; set; }
		public bool IsWrapper { get; set; }
		public bool SkipRegistration { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Interface)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute () { }
		public ExportAttribute (string selector) { Selector = selector; }
		public ExportAttribute (string selector, ArgumentSemantic semantic) { Selector = selector; ArgumentSemantic = semantic; }
		public string Selector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
		public bool IsVariadic { get; set; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public sealed class OutletAttribute : ExportAttribute
	{
		public OutletAttribute () { }
		public OutletAttribute (string name) : base (name) { }
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute () { }
		public ActionAttribute (string selector) : base (selector) { }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public sealed class ConnectAttribute : Attribute
	{
		public ConnectAttribute () { }
		public ConnectAttribute (string name) { Name = name; }
		public string Name { get; set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
		public PreserveAttribute () { }
		public PreserveAttribute (Type type) { }
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class ModelAttribute : Attribute { }

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
	public sealed class ProtocolAttribute : Attribute
	{
		public string Name { get; set; }
		public Type WrapperType { get; set; }
		public bool IsInformal { get; set; }
	}

	[AttributeUsage (AttributeTargets.Interface, AllowMultiple = true)]
	public sealed class ProtocolMemberAttribute : Attribute
	{
		public bool IsRequired { get; set; }
		public bool IsProperty { get; set; }
		public bool IsStatic { get; set; }
		public string Name { get; set; }
		public string Selector { get; set; }
		public Type ReturnType { get; set; }
		public Type [] ParameterType { get; set; }
		public bool [] ParameterByRef { get; set; }
		public Type [] ParameterBlockProxy { get; set; }
		public string PropertyType { get; set; }
		public string GetterSelector { get; set; }
		public string SetterSelector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
	}

	[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class FieldAttribute : Attribute
	{
		public FieldAttribute (string symbolName) { SymbolName = symbolName; }
		public FieldAttribute (string symbolName, string libraryName) { SymbolName = symbolName; LibraryName = libraryName; }
		public string SymbolName { get; set; }
		public string LibraryName { get; set; }
	}
}
