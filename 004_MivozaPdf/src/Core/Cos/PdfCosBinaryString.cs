using System;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents binary string object.
	/// </summary>
	public class PdfCosBinaryString : PdfCosObject
	{
		private byte[] _value;

		/// <summary>
		/// Initializes a new instance of PdfCosBinaryString clas.
		/// </summary>
		public PdfCosBinaryString()
		{
			_type = PdfCosObjectType.String;
		}

		/// <summary>
		/// Initializes a new instance of PdfCosBinaryString class.
		/// </summary>
		/// <param name="value">Byte array that represents string value.</param>
		public PdfCosBinaryString(byte[] value) : this()
		{
			_value = value;
		}

		/// <summary>
		/// Gets or sets byte array that represents string value.
		/// </summary>
		public byte[] Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets a string representation of binary string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (_value != null)
			{
				for (int i = 0; i < _value.Length; i++)
				{
					// Two uppercase hex digits per byte, for example bytes 0x0A and 0xFF give
					// "<0AFF>". A null value gives "<>".
					sb.AppendFormat("{0:X02}", _value[i]);
				}
			}

			return "<" + sb.ToString() + ">";
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			string hexDigits = "0123456789ABCDEF";
			int digit = 0;
			// Bytes are passed through the save context together with this object's number before
			// being written, so the output can differ from Value.
			byte[] data = saveContext.SplitPackage.UpdateCondition(this._value, (int)objectNumber, 0);
			saveContext.SelectReference.WriteByte((byte)'<');
			if (data != null)
			{
				for (int i = 0; i < data.Length; i++)
				{
					digit = (data[i] >> 4) & 0x0F;
					saveContext.SelectReference.WriteByte((byte)hexDigits[digit]);

					digit = data[i] & 0x0F;
					saveContext.SelectReference.WriteByte((byte)hexDigits[digit]);
				}
			}
			saveContext.SelectReference.WriteByte((byte)'>');
		}

		/// <summary>
		/// Binary strings never match, not even themselves. Logical comparison of any dictionary or
		/// array containing one will therefore fail.
		/// </summary>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			return false;
		}

		internal override PdfCosObject ChangeMenu()
		{
			// Shares the same byte array with the copy, so changing the bytes inside one shows in
			// both.
			return new PdfCosBinaryString(_value);
		}
	}
}
