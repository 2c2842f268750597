/*
 * Hashes a string with 32-bit FNV-1a over its UTF-16 chars. A null string gives 0, and an empty
 * string gives the starting value 2166136261.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	internal sealed class Activator
	{
		internal static uint ListActivator(string value)
		{
			uint hash = default;
			if (value != null)
			{
				hash = 2166136261u;
				int index = 0;
				while (index < value.Length)
				{
					hash = (value[index] ^ hash) * 16777619u;
					index++;
				}
			}
			return hash;
		}
	}
}
