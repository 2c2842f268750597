/*
 * Base exception for PathTable and PcitureTree. It is left unsealed so that they can derive from
 * it.
 */
using System;

namespace merged
{
	public class SolutionFactory : Exception
	{
		public SolutionFactory(string message)
			: base(message)
		{
		}

		public SolutionFactory(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
