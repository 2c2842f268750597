/*
 * Defines two small holders: StubResolver is a plain container of five properties backed by fields
 * with no logic, and DeviceSettings keeps the chunk type codes that RegistryStream compares with
 * each chunk type it reads as a 32-bit integer.
 */
namespace Mivoza.Pdf.NetStandard
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Drawing;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Text;
	using global::Mivoza.Pdf;
	using global::Mivoza.Pdf.Graphics;
	class StubResolver
	{
		TextFileService fileService;
		DockingPaneDesigner paneDesigner;
		uint code;
		double amount;
		int count;
		internal StubResolver()
		{
		}
		internal TextFileService SplitMenu
		{
			get
			{
				return this.fileService;
			}
			set
			{
				this.fileService = value;
			}
		}
		internal DockingPaneDesigner RemoveIcon
		{
			get
			{
				return this.paneDesigner;
			}
			set
			{
				this.paneDesigner = value;
			}
		}
		internal uint DisposePane
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}
		internal double IncreaseDrive
		{
			get
			{
				return this.amount;
			}
			set
			{
				this.amount = value;
			}
		}
		internal int SelectReference
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}
	}
	/// <summary>
	/// Each value must match the integer read for the four type bytes; RegistryStream skips a chunk
	/// whose type matches none of these, and the end code stops its loop.
	/// </summary>
	class DeviceSettings
	{
		// IHDR
		internal const int handler = 1229472850;
		// PLTE
		internal const int syncObjectLength = 1347179589;
		// IDAT
		internal const int firstName = 1229209940;
		// IEND
		internal const int uriCollection = 1229278788;
		// tRNS
		internal const int containerAvailable = 1951551059;
	}
}
