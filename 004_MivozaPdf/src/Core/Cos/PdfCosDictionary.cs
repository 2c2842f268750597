using System;
using System.Collections.Generic;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents PDF Dictionary.
	/// </summary>
	public class PdfCosDictionary : PdfCosObject
	{
		private int _lastUpdateID;
		/// <summary>
		/// Modified flag. True after the public constructor, false when a dictionary is wrapped by
		/// the internal constructor.
		/// </summary>
		private bool _length;

		/// <summary>
		/// Dictionary item containter.
		/// </summary>
		protected Dictionary<PdfCosName, PdfCosObject> items;

		/// <summary>
		/// Initializes new instance of PdfCosDictionary class.
		/// </summary>
		public PdfCosDictionary()
		{
			items = new Dictionary<PdfCosName, PdfCosObject>();
			_length = true;
			_type = PdfCosObjectType.Dictionary;
		}

		/// <summary>
		/// Takes alternating name, value pairs. A trailing odd element is ignored, and a key that
		/// is not a PdfCosName becomes a null key.
		/// </summary>
		internal PdfCosDictionary(params PdfCosObject[] handler) : this()
		{
			for (int i = 0; i < handler.Length / 2; i++)
				items[handler[2 * i] as PdfCosName] = handler[2 * i + 1];
		}

		/// <summary>
		/// Adopts the given dictionary without copying it. A null argument gives an empty
		/// dictionary. The result starts as unmodified.
		/// </summary>
		internal PdfCosDictionary(Dictionary<PdfCosName, PdfCosObject> handler)
		{
			items = (handler != null) ? handler : new Dictionary<PdfCosName, PdfCosObject>();
			_length = false;
			_type = PdfCosObjectType.Dictionary;
		}

		/// <summary>
		/// Gets or sets dictionary value by it's name.
		/// </summary>
		/// <param name="key">Key must start with "/"</param>
		/// <returns>Value asociated with given key or null.</returns>
		public PdfCosObject this[string key]
		{
			get
			{
				PdfCosName pdfName = PdfNames.GetMatchingName(key);
				return this[pdfName];
			}
			set
			{
				// The key format is only checked when the key is new, since an existing key has
				// already passed the check.
				if (this[key] == null)
					RegisterGroup(key);

				PdfCosName pdfName = PdfNames.GetMatchingName(key);
				this[pdfName] = value;
			}
		}
		/// <summary>
		/// Keys must start with "/" and have at least one more character. Null or empty keys throw
		/// ArgumentNullException, and other bad keys throw ArgumentException.
		/// </summary>
		private void RegisterGroup(string handler)
		{
			if (handler == null || handler.Length == 0)
				throw new ArgumentNullException("Dictionary key cannot be null or empty.");

			if (!handler.StartsWith("/") || handler.Length == 1)
				throw new ArgumentException("Dictionary key must start with /.");
		}

		internal byte[] AttachDirectory(string handler, byte[] syncObjectLength)
		{
			PdfCosString cosString = this[handler] as PdfCosString;
			return (cosString != null) ? cosString.BinaryValue : syncObjectLength;
		}

		internal PdfCosArray ExtractTextFile(string handler, PdfCosArray syncObjectLength)
		{
			PdfCosArray array = this[handler] as PdfCosArray;
			return (array != null) ? array : syncObjectLength;
		}

		internal PdfCosDictionaryContainer RegisterXmlFile(string handler, PdfCosDictionaryContainer syncObjectLength)
		{
			PdfCosDictionaryContainer containerDictionary = this[handler] as PdfCosDictionaryContainer;
			return (containerDictionary != null) ? containerDictionary : syncObjectLength;
		}

		internal double OpenMemory(string handler, double syncObjectLength)
		{
			PdfCosNumber number = this[handler] as PdfCosNumber;
			return (number != null) ? number.Value : syncObjectLength;
		}

		/// <summary>
		/// Gets dictionary value as number.
		/// </summary>
		/// <param name="key">Key name. Must start with "/".</param>
		/// <param name="defaultValue">Default value if specified element is not number.</param>
		/// <returns>Value as number or default value.</returns>
		public double GetKeyValueAsNumber(PdfCosName key, double defaultValue)
		{
			PdfCosNumber number = this[key] as PdfCosNumber;
			return (number != null) ? number.Value : defaultValue;
		}

		internal int AttachControl(string handler, int syncObjectLength)
		{
			PdfCosNumber number = this[handler] as PdfCosNumber;
			return (number != null) ? (int)number.Value : syncObjectLength;
		}

		internal int AttachControl(PdfCosName handler, int syncObjectLength)
		{
			PdfCosNumber number = this[handler] as PdfCosNumber;
			return (number != null) ? (int)number.Value : syncObjectLength;
		}

		internal string ExtractRegistry(string handler, string syncObjectLength)
		{
			PdfCosObject obj = this[handler];
			return (obj != null) ? obj.ToString() : syncObjectLength;
		}

		/// <summary>
		/// Gets dictionary value as string.
		/// </summary>
		/// <param name="key">Key name. Must start with "/".</param>
		/// <param name="defaultValue">Default value if specified element is not found.</param>
		/// <returns>Value as string or default value.</returns>
		public string GetKeyValueAsString(PdfCosName key, string defaultValue)
		{
			PdfCosObject obj = this[key];
			return (obj != null) ? obj.ToString() : defaultValue;
		}

		internal bool ConnectDevice(string handler, bool syncObjectLength)
		{
			PdfCosBoolean boolean = this[handler] as PdfCosBoolean;
			return (boolean != null) ? boolean.Value : syncObjectLength;
		}

		/// <summary>
		/// Gets dictionary value as boolean.
		/// </summary>
		/// <param name="key">Key name. Must start with "/".</param>
		/// <param name="defaultValue">Default value if specified element is not found.</param>
		/// <returns>Element value as boolean or default value.</returns>
		public bool GetKeyValueAsBool(PdfCosName key, bool defaultValue)
		{
			PdfCosBoolean boolean = this[key] as PdfCosBoolean;
			return (boolean != null) ? boolean.Value : defaultValue;
		}

		/// <summary>
		/// Removes dictionary item by it's name.
		/// </summary>
		/// <param name="handler">Name of item to remove. Name must start with "/"</param>
		internal void ExtractCommand(string handler)
		{
			RegisterGroup(handler);
			PdfCosName pdfName = PdfNames.GetMatchingName(handler);
			// Setting null through the name indexer removes the entry. A missing key is a no-op.
			this[pdfName] = null;
			_length = true;
		}

		/// <summary>
		/// The new container and this dictionary share the same item map, so an edit through either
		/// one is seen by both.
		/// </summary>
		internal PdfCosDictionaryContainer FindVector()
		{
			return new PdfCosDictionaryContainer(items);
		}

		internal PdfCosStream RebuildAssistant()
		{
			return new PdfCosStream(items);
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosDictionary dictionary = objectToMatch as PdfCosDictionary;

			if (dictionary == null)
				return false;

			// Counts are checked first, so every key in the other dictionary needs a matching
			// entry here. Values are compared using the other dictionary's value as the receiver.
			if (dictionary.RebuildMenuItem.Count != items.Count)
				return false;

			foreach (var item in dictionary.items)
			{
				PdfCosObject obj = this[item.Key];

				if (obj == null)
					return false;

				if (!item.Value.IsLogicalMatch(obj))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Same rule as the array: true if this dictionary or anything nested within it is flagged
		/// as modified.
		/// </summary>
		internal bool ViewMemory
		{
			get
			{
				if (_length)
					return _length;

				foreach (var item in items)
				{
					PdfCosDictionary dict = item.Value as PdfCosDictionary;
					if (dict != null)
					{
						if (dict.Type == PdfCosObjectType.Dictionary && dict.ViewMemory)
							return dict.ViewMemory;
					}

					PdfCosArray array = item.Value as PdfCosArray;
					if (array != null)
					{
						if (array.ViewMemory)
							return array.ViewMemory;
					}
				}

				return false;
			}
			set { _length = value; }
		}

		internal Dictionary<PdfCosName, PdfCosObject> RebuildMenuItem
		{
			get { return items; }
		}

		/// <summary>
		/// Gets dictionary items count.
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// Gets all dictionary keys.
		/// </summary>
		public string[] Keys
		{
			get
			{
				string[] keys = new string[Count];
				int i = 0;

				foreach (var item in items)
				{
					keys[i] = item.Key.Value;
					i++;
				}

				return keys;
			}
		}

		/// <summary>
		/// Gets or sets dictionary value by it's name.
		/// </summary>
		/// <param name="key">Key must start with "/"</param>
		/// <returns>Value asociated with given key or null.</returns>
		public PdfCosObject this[PdfCosName key]
		{
			get
			{
				if (items.ContainsKey(key))
					return items[key];

				return null;
			}
			// Assigning null deletes the key. The modified flag only changes when something is
			// actually stored or removed.
			set
			{
				if (value != null)
				{
					items[key] = value;
					_length = true;
				}
				else
				{
					if (items.ContainsKey(key))
					{
						items.Remove(key);
						_length = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns a string that represents this PdfCosDictionary.
		/// </summary>
		/// <returns>A string that represents this PdfCosDictionary.</returns>
		
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("<<\n");

			foreach (var item in items)
			{
				PdfCosDictionaryContainer dict = item.Value as PdfCosDictionaryContainer;
				if (dict != null)
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} 0 R\n", item.Key, (dict.RebuildMethod == 0) ? dict.OpenSelection : dict.RebuildMethod);
				else
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}\n", item.Key, item.Value.ToString());
			}

			sb.Append(">>");

			return sb.ToString();
		}
		/// <summary>
		/// Sets the modified flag across the whole nested tree. Repeating the last sync id stops
		/// the walk, which guards against cycles.
		/// </summary>
		internal void JoinPackage(bool handler, int syncObjectLength)
		{
			if (_lastUpdateID == syncObjectLength)
				return;

			_length = handler;
			_lastUpdateID = syncObjectLength;

			foreach (var item in items)
			{
				PdfCosDictionary dict = item.Value as PdfCosDictionary;
				if (dict != null)
					dict.JoinPackage(handler, syncObjectLength);
				else
				{
					PdfCosArray array = item.Value as PdfCosArray;
					if (array != null)
						array.JoinPackage(handler, syncObjectLength);
				}
			}
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			CloneNode(saveContext, objectNumber);
		}

		internal void CloneNode(MenuContext handler, long syncObjectLength)
		{
			handler.SelectReference.CheckActivator("<<");
			PrintStub(handler, syncObjectLength);
			handler.SelectReference.CheckActivator(">>");
		}

		/// <summary>
		/// Writes the name/value pairs without the enclosing "&lt;&lt;" and "&gt;&gt;". Indirect
		/// objects are written as "n 0 R" using their number, not inline.
		/// </summary>
		internal void PrintStub(MenuContext handler, long syncObjectLength)
		{
			foreach (var item in items)
			{
				handler.SelectReference.CheckActivator(OutlineResolver.SearchBuilder(item.Key.Value, true));
				handler.SelectReference.WriteByte((byte)' ');
				DomainTable ot = item.Value as DomainTable;
				if (ot != null)
				{
					handler.SelectReference.SearchBuilder(ot.Number);
					handler.SelectReference.CheckActivator("0 R");
				}
				else
					item.Value.Save(handler, syncObjectLength);
			}
		}
	}
}
