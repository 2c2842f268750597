/*
 * Declares a [Flags] enum whose members are each a single power-of-two bit, so values combine with
 * bitwise OR and are tested with AND.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	[Flags]
	internal enum AspectResolver
	{
		currentAddress = 1,
		nextLine = 2,
		userDataSet = 4,
		messageHeader = 16384,
		valuesInstance = 32768,
		syncObjectToken = 65536,
		activeLock = 33554432,
		filterEnabled = 4096,
		wrapperAvailable = 8192,
		lineLength = 0x100000,
		parentManager = 0x400000,
		variableAvailable = 0x800000,
		keywordsSet = 0x1000000,
		/// <summary>
		/// This is the same bit as activeLock, so the two names cannot be told apart at run time.
		/// </summary>
		generatorCollection = 33554432,
		previousWindow = 131072,
		nameHandle = 262144,
		keywordsHandle = 524288,
		containerID = 2097152,
		outputEnabled = 67108864
	}
}
