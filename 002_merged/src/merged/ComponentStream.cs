using System;

namespace merged
{
	/// <summary>
	/// Marks an exporter or layout with how it is picked among several: Precedence (the higher
	/// wins), Combine (one run covers every system), AlwaysOverride (dropped when a higher
	/// Precedence is present) and DisplayOrder (its place in lists).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public sealed class ComponentStream : Attribute
	{
		public ComponentStream(int precedence, bool combine, bool alwaysOverride, int displayOrder)
		{
			Precedence = precedence;
			Combine = combine;
			AlwaysOverride = alwaysOverride;
			DisplayOrder = displayOrder;
		}

		public int Precedence { get; private set; }

		public bool Combine { get; private set; }

		public bool AlwaysOverride { get; private set; }

		public int DisplayOrder { get; private set; }
	}
}
