// The save context (one save pass): output stream, security handler, object offsets and numbering.
// Missing from the tree; written from its callers (PdfFile, PdfPage.Save, the COS objects).
using System;
using System.IO;
using System.Threading;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Standards;

namespace Mivoza.Pdf.NetStandard
{
	internal class MenuContext
	{
		private static int lastContextID;

		private int contextID;
		private Stream output;
		private PdfSecurityHandler securityHandler;
		private bool incremental;
		private long[] offsets;
		private long nextObjectNumber;

		/// <summary>
		/// Starts a save pass writing to stream. firstObjectNumber is the next number to assign;
		/// incremental reuses the numbers objects had in the loaded file.
		/// </summary>
		internal MenuContext(long firstObjectNumber, Stream stream, PdfSecurityHandler securityHandler, bool incremental)
		{
			this.contextID = Interlocked.Increment(ref lastContextID);
			this.output = stream;
			this.securityHandler = securityHandler;
			this.incremental = incremental;
			this.nextObjectNumber = firstObjectNumber;
			this.offsets = new long[16];
		}

		/// <summary>
		/// The output stream.
		/// </summary>
		internal Stream SelectReference
		{
			get { return output; }
		}

		/// <summary>
		/// The security handler that encrypts strings and streams.
		/// </summary>
		internal PdfSecurityHandler SplitPackage
		{
			get { return securityHandler; }
			set { securityHandler = value; }
		}

		/// <summary>
		/// True for an incremental save, where loaded objects keep their numbers.
		/// </summary>
		internal bool ShowReference
		{
			get { return incremental; }
		}

		/// <summary>
		/// Unique id of this save pass.
		/// </summary>
		internal int IncreaseDrive
		{
			get { return contextID; }
		}

		/// <summary>
		/// Byte offset of each object, indexed by object number (the cross-reference table).
		/// </summary>
		internal long[] SplitProject
		{
			get { return offsets; }
			set { offsets = value; }
		}

		/// <summary>
		/// The next free object number.
		/// </summary>
		internal long IncreasePath
		{
			get { return nextObjectNumber; }
			set { nextObjectNumber = value; }
		}

		/// <summary>
		/// Makes room in the offset table for objects up to lastObjectNumber.
		/// </summary>
		internal void SelectMenuItem(long lastObjectNumber)
		{
			if (lastObjectNumber >= offsets.Length)
			{
				long size = offsets.Length;
				while (size <= lastObjectNumber)
					size *= 2;
				Array.Resize(ref offsets, (int)size);
			}
		}

		/// <summary>
		/// Formatter applied to the document while it is saved (PDF/A and the like).
		/// </summary>
		internal PdfStandardFormatter DisposePane { get; set; }
	}
}
