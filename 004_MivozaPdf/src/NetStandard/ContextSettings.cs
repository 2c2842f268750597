/*
 * Keeps an ordered list of Disk objects, and SaveReference adds up each Disk's RemoveAddin value,
 * giving 0 when the list is empty.
 */
using System;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.NetStandard
{
	internal class ContextSettings : Collection<Disk>
	{
		internal ContextSettings()
		{
		}

		internal double SaveReference
		{
			get
			{
				double total = 0.0;
				int index = 0;
				while (index < base.Count)
				{
					total += base[index].RemoveAddin;
					index++;
				}
				return total;
			}
		}
	}
}
