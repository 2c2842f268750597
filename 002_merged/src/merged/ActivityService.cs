/*
 * Keeps one registered instance per type A. PublishResource stores or replaces it, and JoinCommand
 * returns it, or throws InvalidOperationException if nothing was published.
 */
using System;
using System.Collections.Generic;

namespace merged
{
	public static class ActivityService<A>
	{
		/// <summary>
		/// Each closed generic type has its own static fields, so this dictionary only ever holds
		/// the typeof(A) key.
		/// </summary>
		private static Dictionary<Type, object> instances = new Dictionary<Type, object>();

		public static A JoinCommand
		{
			get
			{
				if (!instances.ContainsKey(typeof(A)))
				{
					throw new InvalidOperationException(MemoryDesigner.PublishResource(170501));
				}
				return (A)instances[typeof(A)];
			}
		}

		public static void PublishResource(A instance)
		{
			instances[typeof(A)] = instance;
		}
	}
}
