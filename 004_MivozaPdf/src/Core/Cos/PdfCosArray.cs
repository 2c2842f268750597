using System;
using System.Collections.Generic;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents PDF Array.
	/// </summary>
	public class PdfCosArray : PdfCosObject
	{
		/// <summary>
		/// Remembers the last sync id passed to JoinPackage, so one pass over a shared or cyclic
		/// graph visits this array once.
		/// </summary>
		private int _lastUpdateID;
		/// <summary>
		/// Modified flag. True for new arrays and set again by every mutating call except Clear.
		/// </summary>
		private bool _length;

		private List<PdfCosObject> _items;

		/// <summary>
		/// Initializes new instance of PdfCosArray class.
		/// </summary>
		public PdfCosArray() : this(new List<PdfCosObject>())
		{

		}

		/// <summary>
		/// Initializes new instance of PdfCosArray class.
		/// </summary>
		/// <param name="items">Array of doubles. Can't be null.</param>
		public PdfCosArray(params double[] items) : this()
		{
			if (items == null)
				throw new ArgumentNullException("Items cannot be null");

			for (int i = 0; i < items.Length; i++)
				_items.Add(new PdfCosNumber(items[i]));
		}

		/// <summary>
		/// Adds the given objects as they are, with no copy and no null check on individual
		/// elements.
		/// </summary>
		internal PdfCosArray(params PdfCosObject[] handler) : this()
		{
			if (handler == null)
				throw new ArgumentNullException("Items cannot be null");

			_items.AddRange(handler);
		}

		/// <summary>
		/// Adopts the list itself rather than copying it, so later changes to the caller's list
		/// show up in this array.
		/// </summary>
		internal PdfCosArray(List<PdfCosObject> handler)
		{
			if (handler == null)
				throw new ArgumentNullException("Items cannot be null");

			_items = handler;
			_length = true;
			_type = PdfCosObjectType.Array;
		}

		internal PdfCosArray(int[] handler) : this()
		{
			if (handler == null)
				throw new ArgumentNullException("Items cannot be null");

			for (int i = 0; i < handler.Length; i++)
				_items.Add(new PdfCosNumber(handler[i]));
		}

		/// <summary>
		/// True when this array or any nested dictionary or array is marked modified. Nested items
		/// are only searched while this array's own flag is false.
		/// </summary>
		internal bool ViewMemory
		{
			get
			{
				if (_length)
					return _length;

				for (int i = 0; i < _items.Count; i++)
				{
					PdfCosDictionary dict = _items[i] as PdfCosDictionary;
					if (dict != null && dict.Type == PdfCosObjectType.Dictionary && dict.ViewMemory)
						return dict.ViewMemory;

					PdfCosArray array = _items[i] as PdfCosArray;
					if (array != null && array.ViewMemory)
						return array.ViewMemory;
				}

				return false;
			}
			set { _length = value; }
		}

		/// <summary>
		/// Sets the modified flag to the given value across the whole nested tree. A call repeating
		/// the last sync id returns at once, which stops repeated or cyclic visits within one pass.
		/// </summary>
		internal void JoinPackage(bool handler, int syncObjectLength)
		{
			if (_lastUpdateID == syncObjectLength)
				return;

			_length = handler;
			_lastUpdateID = syncObjectLength;

			for (int i = 0; i < _items.Count; i++)
			{
				PdfCosDictionary dict = _items[i] as PdfCosDictionary;
				if (dict != null)
					dict.JoinPackage(handler, syncObjectLength);
				else
				{
					PdfCosArray array = _items[i] as PdfCosArray;
					if (array != null)
						array.JoinPackage(handler, syncObjectLength);
				}
			}
		}

		/// <summary>
		/// Gets array length.
		/// </summary>
		public int Length
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Gets or sets object at given index.
		/// </summary>
		/// <param name="index">Zero based index of object in array.</param>
		/// <returns>Value at specified array index.</returns>
		public PdfCosObject this[int index]
		{
			get
			{
				if (index < 0 || index >= _items.Count)
					throw new ArgumentOutOfRangeException("index");

				return _items[index];
			}
			set
			{
				if (index < 0 || index >= _items.Count)
					throw new ArgumentOutOfRangeException("index");

				_items[index] = value;
				_length = true;
			}
		}

		/// <summary>
		/// Add new item to array.
		/// </summary>
		/// <param name="item">Object to add to array. Cannot be null.</param>
		public void Add(PdfCosObject item)
		{
			if (item == null)
				throw new ArgumentNullException("item", "item cannot be null.");

			_items.Add(item);
			_length = true;
		}

		/// <summary>
		/// Add range to array.
		/// </summary>
		/// <param name="array">Object to add to array. Cannot be null.</param>
		public void AddRange(PdfCosArray array)
		{
			if(array == null)
				throw new ArgumentNullException("array", "array cannot be null.");

			for(int i = 0; i < array.Length; i++)
				Add(array[i]);
			_length = true;
		}

		/// <summary>
		/// Inserts item into specified position.
		/// </summary>
		/// <param name="index">Zero-based index</param>
		/// <param name="item">Object to insert into array. Cannot be null</param>
		public void Insert(int index, PdfCosObject item)
		{
			if (item == null)
				throw new ArgumentNullException("item", "item cannot be null.");

			_items.Insert(index, item);
			_length = true;
		}

		/// <summary>
		/// Clears array content.
		/// </summary>
		public void Clear()
		{
			_items.Clear();
		}

		/// <summary>
		/// Remove object by zero-based index.
		/// </summary>
		/// <param name="index">Zero-based index of object to remove. Cannot be less than 0 or greater or equal to array length</param>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= _items.Count)
				throw new ArgumentOutOfRangeException("index");

			_items.RemoveAt(index);
			_length = true;
		}

		/// <summary>
		/// Removed first occurence of given object.
		/// </summary>
		/// <param name="obj">Object to remove in array.</param>
		public void Remove(PdfCosObject obj)
		{
			_items.Remove(obj);
			_length = true;
		}

		/// <summary>
		/// Gets the index of given object.
		/// </summary>
		/// <param name="obj">Object to search.</param>
		/// <returns>Zero based index of given object, or negative value if object not found.</returns>
		public int IndexOf(PdfCosObject obj)
		{
			return _items.IndexOf(obj);
		}

		/// <summary>
		/// Bounds-checked read used by the typed getters, so they throw on a bad index instead of
		/// returning a default.
		/// </summary>
		internal PdfCosObject Join(int handler)
		{
			if (handler < 0 || handler >= _items.Count)
				throw new ArgumentOutOfRangeException("index");

			return _items[handler];
		}

		/// <summary>
		/// Gets array element as number.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>Element as number if element is number, otherwise return 0.</returns>
		public double GetElementAsNumber(int index)
		{
			PdfCosNumber number = Join(index) as PdfCosNumber;
			return (number != null) ? number.Value : 0;
		}

		internal int ToggleMemory(int handler)
		{
			PdfCosNumber number = Join(handler) as PdfCosNumber;
			// Truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
			return (number != null) ? (int)number.Value : 0;
		}

		/// <summary>
		/// Gets array element as string.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>String value of element or null.</returns>
		public String GetElementAsString(int index)
		{
			PdfCosObject obj = Join(index);
			return (obj != null) ? obj.ToString() : null;
		}

		/// <summary>
		/// Gets array element as boolean.
		/// </summary>
		/// <param name="index">Element index.</param>
		/// <returns>boolean value of element or false if element is not boolean.</returns>
		public bool GetElementAsBool(int index)
		{
			PdfCosBoolean boolean = Join(index) as PdfCosBoolean;
			return (boolean != null) ? boolean.Value : false;
		}

		/// <summary>
		/// Sets an element at any index at or beyond zero, growing the array as needed. For
		/// example, with 2 items and index 4, nulls are appended at 2, 3 and 4, then index 4 is
		/// replaced with the value.
		/// </summary>
		internal void DisposeSymbol(int handler, PdfCosObject syncObjectLength, bool firstName)
		{
			if (syncObjectLength == null)
				throw new ArgumentNullException("item", "item cannot be null.");

			if (handler < _items.Count)
				this[handler] = syncObjectLength;
			else if (handler == _items.Count)
				Add(syncObjectLength);
			else
			{
				// The loop runs up to and including the target index so that the indexer setter
				// below finds the slot in range.
				for (int i = _items.Count; i <= handler; i++)
					Add(PdfCosNull.Instance);

				this[handler] = syncObjectLength;
			}
		}

		/// <summary>
		/// Elements that are not numbers become 0. Numbers are truncated toward zero.
		/// </summary>
		internal int[] AllocateReference()
		{
			int[] handler = new int[_items.Count];
			for (int i = 0; i < handler.Length; i++)
			{
				PdfCosNumber number = _items[i] as PdfCosNumber;
				if (number != null)
					handler[i] = (int)number.Value;
			}

			return handler;
		}

		/// <summary>
		/// Elements that are not numbers become 0.
		/// </summary>
		internal double[] ExtractXmlFile()
		{
			double[] handler = new double[_items.Count];
			for (int i = 0; i < handler.Length; i++)
			{
				PdfCosNumber number = _items[i] as PdfCosNumber;
				if (number != null)
					handler[i] = number.Value;
			}

			return handler;
		}

		/// <summary>
		/// Indirect dictionaries are written as references ("n 0 R") rather than inline, so shared
		/// objects are not duplicated. Every element is followed by a space.
		/// </summary>
		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			saveContext.SelectReference.CheckActivator("[");
			for (int i = 0; i < _items.Count; i++)
			{
				PdfCosDictionaryContainer dict = _items[i] as PdfCosDictionaryContainer;
				if (dict != null)
				{
					saveContext.SelectReference.SearchBuilder(dict.RebuildMethod);
					saveContext.SelectReference.CheckActivator("0 R ");
				}
				else
				{
					_items[i].Save(saveContext, objectNumber);
					saveContext.SelectReference.CheckActivator(" ");
				}
			}

			saveContext.SelectReference.CheckActivator("]");
		}

		/// <summary>
		/// Releases each child first and then empties this array.
		/// </summary>
		internal override void AddDomain()
		{
			for (int i = 0; i < _items.Count; i++)
				_items[i].AddDomain();
			_items.Clear();
		}

		/// <summary>
		/// Deep copy. The copy is a new array, so it starts flagged as modified.
		/// </summary>
		internal override PdfCosObject ChangeMenu()
		{
			PdfCosArray newArray = new PdfCosArray();
			for (int i = 0; i < _items.Count; i++)
			{
				newArray.Add(_items[i].ChangeMenu());
			}

			return newArray;
		}

		/// <summary>
		/// Elements are compared pairwise by position. Arrays of different lengths never match.
		/// </summary>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosArray array = objectToMatch as PdfCosArray;

			if (array == null)
				return false;

			if (array.Length != Length)
				return false;

			for (int i = 0; i < Length; i++)
			{
				PdfCosObject item = array.Join(i);
				if (!Join(i).IsLogicalMatch(item))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Returns a string that represents this PdfCosArray.
		/// </summary>
		/// <returns>A string that represents this PdfCosArray.</returns>
		
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("[");

			for (int i = 0; i < _items.Count; i++)
			{
				PdfCosDictionaryContainer dict = _items[i] as PdfCosDictionaryContainer;
				if (dict != null)
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} 0 R ", dict.RebuildMethod == 0 ? dict.OpenSelection : dict.RebuildMethod);
				else
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} ", _items[i].ToString());
			}

			sb.Append("]");

			return sb.ToString();
		}
	}
}
