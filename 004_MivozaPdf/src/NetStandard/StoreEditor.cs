/*
 * Flags enumeration with a single member of value 1; no member is named for the value 0.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[System.FlagsAttribute]
	internal enum StoreEditor
	{
		handler = 1,
	}
}
