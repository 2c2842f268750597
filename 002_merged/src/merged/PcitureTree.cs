/*
 * Exception derived from SolutionFactory, so handlers that catch SolutionFactory also catch it.
 */
using System;

namespace merged
{
	public sealed class PcitureTree : SolutionFactory
	{
		public PcitureTree(string message)
			: base(message)
		{
		}

		public PcitureTree(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
