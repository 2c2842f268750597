/*
 * Ordered list of DeviceDictionary entries filled by MenuHelper.SelectReference.
 */
namespace Mivoza.Pdf.NetStandard
{
	using System.Collections.Generic;

	internal class ProcessQueue : List<DeviceDictionary>
	{
		internal ProcessQueue() : base()
		{
		}
	}
}
