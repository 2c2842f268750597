using System;

namespace merged
{
	/// <summary>
	/// Reads a property list (XML or binary) into plain .NET values: a dict becomes a
	/// Dictionary&lt;string, object&gt;, an array a List&lt;object&gt;, and strings, numbers, booleans,
	/// dates and data their own types. NodeAttribute, the program's property-list reader, does it.
	/// </summary>
	public static class SolutionDesigner
	{
		public static object FormatMenuItem(string path)
		{
			return NodeAttribute.ToggleRegistry(path);
		}
	}
}
