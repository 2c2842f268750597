using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents indirect dictionary object.
	/// </summary>
	public class PdfCosDictionaryContainer : PdfCosDictionary, DomainTable
	{
		/// <summary>
		/// Object number assigned during save and used in references.
		/// </summary>
		private long _objectNumber;
		private long _objectNumberToWriteAs;
		/// <summary>
		/// Object number carried over from a previous save. Zero means none.
		/// </summary>
		private long _streamPosition;
		private long _originalObjectNumber;

		#region SaveContext Information
		/// <summary>
		/// Identifier of the last context that processed this object.
		/// </summary>
		protected int processContextID;
		/// <summary>
		/// Identifier of the last context that assigned an object number.
		/// </summary>
		protected int setObjectNumberContextID;
		/// <summary>
		/// Identifier of the last context that saved this object.
		/// </summary>
		protected int saveContextID;
		#endregion
		
		/// <summary>
		/// Initializes a new instance of PdfCosDictionaryContainer class.
		/// </summary>
		public PdfCosDictionaryContainer() : base()
		{
			_streamPosition = 0;
			_type = PdfCosObjectType.Cos;
		}

		internal PdfCosDictionaryContainer(Dictionary<PdfCosName, PdfCosObject> handler) : base(handler)
		{
			_streamPosition = 0;
			_type = PdfCosObjectType.Cos;
		}

		internal PdfCosDictionaryContainer(params PdfCosObject[] handler) : base(handler)
		{ 
			_streamPosition = 0;
			_type = PdfCosObjectType.Cos;
		}

		/// <summary>
		/// Initializes a new instance of PdfCosDictionaryContainer class.
		/// </summary>
		/// <param name="dictionary">Base dictionary.</param>
		public PdfCosDictionaryContainer(PdfCosDictionary dictionary)
		{
			_streamPosition = 0;
			_type = PdfCosObjectType.Cos;
			
			// Copies entries one key at a time, so the new container owns its own map. It is then
			// marked unmodified.
			foreach (string item in dictionary.Keys)
			{
				this[item] = dictionary[item];
			}

			ViewMemory = false;
		}

		/// <summary>
		/// Gets the object number.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public long Number
		{
			get 
			{ 
				return _objectNumber;
			}

			// The setter does nothing. Numbers are assigned through RebuildMethod and the
			// AssignObjectNumber methods instead.
			set
			{ 
			}
		}

		internal long RebuildMethod
		{
			get { return _objectNumber; }
			set { _objectNumber = value; }
		}

		internal long CopyPciture
		{
			get { return _objectNumberToWriteAs; }
			set { _objectNumberToWriteAs = value; }
		}

		internal long OpenSelection
		{
			get { return _streamPosition; }
			set { _streamPosition = value; }
		}

		/// <summary>
		/// Gets the original object number if loaded from file.
		/// </summary>
		public long OriginalObjectNumber
		{
			get { return _originalObjectNumber; }
			internal set { _originalObjectNumber = value; }
		}

		/// <summary>
		/// Only empties the map and does not release the children, because those children may be
		/// shared by other objects.
		/// </summary>
		internal override void AddDomain()
		{
			RebuildMenuItem.Clear();
		}

		/// <summary>
		/// Assigns at most one number for each save context. When ShowReference is set and a
		/// previous number exists, that number is reused without using up a new one. Returns the
		/// next free number, for example an input of 7 returns 8 when 7 is taken.
		/// </summary>
		internal virtual long GenerateAssistant(MenuContext handler, long syncObjectLength)
		{
			if (handler.IncreaseDrive != setObjectNumberContextID)
			{
				setObjectNumberContextID = handler.IncreaseDrive;
				if (!handler.ShowReference)
				{
					_objectNumber = syncObjectLength;
					syncObjectLength++;
				}
				else
				{
					if (_streamPosition == 0)
					{
						_objectNumber = syncObjectLength;
						syncObjectLength++;
					}
					else
						_objectNumber = _streamPosition;
				}
			}

			return syncObjectLength;
		}

		/// <summary>
		/// Specified whether object should be process or not(serialized or not).
		/// Used to calculate save offsets.
		/// </summary>
		/// <param name="saveContext">Save context.</param>
		/// <returns>True if object should be processed, false otherwise.</returns>
		public bool ProcessObject(object saveContext)
		{
			MenuContext ctx = saveContext as MenuContext;
			// True only on the first call for a given context, so each object is counted once per
			// save.
			bool result = !(processContextID == ctx.IncreaseDrive);
			processContextID = ctx.IncreaseDrive;
			return result;
		}

		internal bool DeployFunction(int handler)
		{
			return processContextID == handler;
		}

		/// <summary>
		/// Assigns offset to object.
		/// </summary>
		/// <param name="saveContext">Save context.</param>
		/// <param name="objectNumber">Object number.</param>
		/// <returns>Incremented object number.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public long AssignObjectNumber(object saveContext, long objectNumber)
		{
			return GenerateAssistant(saveContext as MenuContext, objectNumber);
		}

		/// <summary>
		/// Assigns object number without checking save context. Used to calculate offsets.
		/// </summary>
		/// <param name="saveContext">Save context.</param>
		/// <param name="objectNumber">Object number.</param>
		/// <returns>Incremented object number.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public long AssignObjectNumberNoCheck(object saveContext, long objectNumber)
		{
			setObjectNumberContextID = (saveContext as MenuContext).IncreaseDrive;
			_objectNumber = objectNumber;

			return ++objectNumber;
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			// Written only if it is modified, if ShowReference is off, or if its number differs
			// from the earlier one. It is written at most once per context.
			if (ViewMemory || !saveContext.ShowReference || OpenSelection != RebuildMethod)
			{
				if (saveContext.IncreaseDrive != saveContextID)
					WriteNoCheck(saveContext, objectNumber);
			}
		}

		/// <summary>
		/// Saves object.
		/// </summary>
		/// <param name="saveContext">Save context.</param>
		/// <param name="objectNumber">Object number used.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Write(object saveContext, long objectNumber)
		{
			Save(saveContext as MenuContext, objectNumber);
		}

		/// <summary>
		/// Saves object.
		/// Used when containter is saved as indirect object (dictionary defined in other thean of dictionary).
		/// </summary>
		/// <param name="saveContextObj">Save context.</param>
		/// <param name="objectNumber">Object number used.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void WriteNoCheck(object saveContextObj, long objectNumber)
		{
			MenuContext saveContext = saveContextObj as MenuContext;
			saveContextID = saveContext.IncreaseDrive;

			// Records the byte offset of this object, used for the cross-reference table, before
			// its header is written.
			saveContext.SplitProject[_objectNumber] = saveContext.SelectReference.Position;
			saveContext.SelectReference.SearchBuilder(_objectNumber);
			saveContext.SelectReference.Write(_componentWidth, 0, _componentWidth.Length);
			// Writes the dictionary body inline. Calling Save on this class instead would go
			// through the skip checks again.
			base.Save(saveContext, _objectNumber);
			saveContext.SelectReference.Write(_splitTest, 0, _splitTest.Length);
		}

		/// <summary>
		/// The value of an inheritable entry (page attributes): this dictionary's own, else the
		/// nearest /Parent's.
		/// </summary>
		internal PdfCosObject RemoveIcon(PdfCosName key)
		{
			PdfCosDictionary node = this;
			for (int depth = 0; node != null && depth < 64; depth++)
			{
				PdfCosObject value = node[key];
				if (value != null)
					return value;
				node = node[PdfNames.Parent] as PdfCosDictionary;
			}
			return null;
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			if (!(objectToMatch is PdfCosDictionaryContainer))
				return false;

			return base.IsLogicalMatch(objectToMatch);
		}
	}
}
