// COS stream object: a dictionary with data. Missing from the tree; written from its callers and
// the dictionary container it extends.
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents a PDF stream object.
	/// </summary>
	public class PdfCosStream : PdfCosDictionaryContainer
	{
		private PdfStream internalStream;
		private bool contentModified;
		private long streamDataPosition;
		private bool streamDataDeferred;

		/// <summary>
		/// Initializes a new, empty stream.
		/// </summary>
		public PdfCosStream() : base()
		{
		}

		internal PdfCosStream(Dictionary<PdfCosName, PdfCosObject> items) : base(items)
		{
		}

		/// <summary>
		/// The stream data as stored (encoded by the stream's filters).
		/// </summary>
		internal PdfStream InternalStream
		{
			get { return internalStream; }
			set
			{
				internalStream = value;
				contentModified = true;
			}
		}

		/// <summary>
		/// True for an inline image: the data is read from the content stream at its current
		/// position, with no length known beforehand.
		/// </summary>
		internal bool SplitComponent { get; set; }

		/// <summary>
		/// True when the data was changed and must be written out.
		/// </summary>
		internal bool OpenPartition
		{
			get { return contentModified; }
			set { contentModified = value; }
		}

		/// <summary>
		/// Offset of the data in the loaded file.
		/// </summary>
		internal long StreamDataPosition
		{
			get { return streamDataPosition; }
			set { streamDataPosition = value; }
		}

		/// <summary>
		/// True while the data is still in the loaded file and not read yet.
		/// </summary>
		internal bool StreamDataDeferred
		{
			get { return streamDataDeferred; }
			set { streamDataDeferred = value; }
		}

		/// <summary>
		/// The data with the stream's filters undone.
		/// </summary>
		internal PdfStream DecodedStream
		{
			get
			{
				if (internalStream == null)
					return new PdfBlockStream();
				internalStream.Position = 0;
				PdfCosArray filters = this[PdfNames.Filter] as PdfCosArray;
				PdfCosArray parameters = this[PdfNames.DecodeParms] as PdfCosArray;
				PdfCosName filter = this[PdfNames.Filter] as PdfCosName;
				if (filter != null)
				{
					filters = new PdfCosArray();
					filters.Add(filter);
				}
				if (filters == null || filters.Length == 0)
				{
					PdfBlockStream copy = new PdfBlockStream();
					internalStream.CopyTo(copy);
					internalStream.Position = 0;
					copy.Position = 0;
					return copy;
				}
				if (parameters == null)
				{
					parameters = new PdfCosArray();
					PdfCosDictionary single = this[PdfNames.DecodeParms] as PdfCosDictionary;
					for (int i = 0; i < filters.Length; i++)
						parameters.Add(single != null && i == 0 ? (PdfCosObject)single : PdfCosNull.Instance);
				}
				PdfBlockStream decoded = FileTree.SaveReference(internalStream, filters, parameters);
				internalStream.Position = 0;
				decoded.Position = 0;
				return decoded;
			}
		}

		/// <summary>
		/// Gets the decoded data; setting stores the bytes unfiltered.
		/// </summary>
		internal byte[] Stream
		{
			get { return (DecodedStream as PdfBlockStream).ToArray(); }
			set
			{
				this[PdfNames.Filter] = null;
				this[PdfNames.DecodeParms] = null;
				PdfBlockStream data = new PdfBlockStream();
				data.Write(value, 0, value.Length);
				InternalStream = data;
			}
		}

		internal override void AddDomain()
		{
			base.AddDomain();
			internalStream = null;
		}

		internal override PdfCosObject ChangeMenu()
		{
			PdfCosStream copy = new PdfCosStream();
			foreach (var item in RebuildMenuItem)
				copy[item.Key] = item.Value.ChangeMenu();
			if (internalStream != null)
			{
				PdfBlockStream data = new PdfBlockStream();
				long position = internalStream.Position;
				internalStream.Position = 0;
				internalStream.CopyTo(data);
				internalStream.Position = position;
				copy.InternalStream = data;
			}
			return copy;
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			if (ViewMemory || contentModified || !saveContext.ShowReference || OpenSelection != RebuildMethod)
			{
				if (saveContext.IncreaseDrive != saveContextID)
					WriteNoCheck(saveContext, objectNumber);
			}
		}

		/// <summary>
		/// Writes the stream as an indirect object: dictionary with its /Length, then the data
		/// (encrypted by the context's security handler).
		/// </summary>
		public override void WriteNoCheck(object saveContextObj, long objectNumber)
		{
			MenuContext saveContext = saveContextObj as MenuContext;
			saveContextID = saveContext.IncreaseDrive;

			byte[] data = new byte[0];
			if (internalStream != null)
			{
				long position = internalStream.Position;
				PdfBlockStream buffer = internalStream as PdfBlockStream;
				if (buffer != null)
				{
					data = buffer.ToArray();
				}
				else
				{
					MemoryStream copy = new MemoryStream();
					internalStream.Position = 0;
					internalStream.CopyTo(copy);
					data = copy.ToArray();
					internalStream.Position = position;
				}
			}
			if (saveContext.SplitPackage != null && data.Length > 0)
				data = saveContext.SplitPackage.UpdateCondition(data, (int)RebuildMethod, 0);

			this[PdfNames.Length] = new PdfCosNumber(data.Length);

			saveContext.SplitProject[RebuildMethod] = saveContext.SelectReference.Position;
			saveContext.SelectReference.SearchBuilder(RebuildMethod);
			saveContext.SelectReference.Write(dataEnabled, 0, logLength);
			CloneNode(saveContext, RebuildMethod);
			saveContext.SelectReference.Write(categoryMap, 0, timerInitialized);
			saveContext.SelectReference.Write(data, 0, data.Length);
			saveContext.SelectReference.Write(lineDisposed, 0, parentLog);
			saveContext.SelectReference.Write(lastContainer, 0, propStoreID);
		}
	}
}
