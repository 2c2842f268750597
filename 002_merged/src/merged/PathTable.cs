/*
 * Exception derived from SolutionFactory, so handlers that catch SolutionFactory also catch it.
 */
using System;

namespace merged
{
	public sealed class PathTable : SolutionFactory
	{
		public PathTable(string message)
			: base(message)
		{
		}

		public PathTable(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
