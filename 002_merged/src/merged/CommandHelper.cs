/*
 * Reads a typed value from a string-keyed object dictionary. A missing key yields the default, and
 * a stored value of another type can be converted. The one- and two-type overloads funnel into the
 * four-type overload.
 */
using System;
using System.Collections.Generic;

namespace merged
{
	internal static class CommandHelper
	{
		public static A IncreaseFile<A>(this IDictionary<string, object> dictionary, string key, A defaultValue)
		{
			// The identity delegate is built once per type A and reused from the static Cached
			// field.
			Converter<A, A> converter = IdentityHolder<A>.Cached;
			if (converter == null)
			{
				converter = IdentityHolder<A>.Instance.Identity;
				IdentityHolder<A>.Cached = converter;
			}
			return IncreaseFile<A, A>(dictionary, key, defaultValue, converter);
		}

		/// <summary>
		/// The one converter fills all three slots, so T1 is the only alternative type accepted.
		/// </summary>
		public static A IncreaseFile<A, T1>(this IDictionary<string, object> dictionary, string key, A defaultValue, Converter<T1, A> converter)
		{
			return IncreaseFile<A, T1, T1, T1>(dictionary, key, defaultValue, converter, converter, converter);
		}

		public static A IncreaseFile<A, T1, T2, T3>(this IDictionary<string, object> dictionary, string key, A defaultValue, Converter<T1, A> converter1, Converter<T2, A> converter2, Converter<T3, A> converter3)
		{
			// A null dictionary throws DeviceStream, and the message names the key.
			if (dictionary == null)
			{
				throw new DeviceStream(key + MemoryDesigner.PublishResource(170544) + ((dictionary == null) ? MemoryDesigner.PublishResource(119948) : dictionary.GetType().ToString()));
			}
			if (dictionary.ContainsKey(key))
			{
				object obj = dictionary[key];
				// The checks run in order A, T1, T2, T3, and the first match wins. For example,
				// with A=int and T1=long, a stored 5L goes to converter1. A stored null matches
				// none of them and throws.
				if (obj is A)
				{
					return (A)obj;
				}
				if (obj is T1)
				{
					return converter1((T1)obj);
				}
				if (obj is T2)
				{
					return converter2((T2)obj);
				}
				if (obj is T3)
				{
					return converter3((T3)obj);
				}
				throw new DeviceStream(string.Format(MemoryDesigner.PublishResource(170633), key, (obj == null) ? MemoryDesigner.PublishResource(119948) : obj.GetType().ToString()));
			}
			// The default is returned only when the key is absent, never when the value has the
			// wrong type.
			return defaultValue;
		}

		[Serializable]
		private sealed class IdentityHolder<T>
		{
			public static Converter<T, T> Cached;

			public static readonly IdentityHolder<T> Instance = new IdentityHolder<T>();

			internal T Identity(T value)
			{
				return value;
			}
		}
	}
}
