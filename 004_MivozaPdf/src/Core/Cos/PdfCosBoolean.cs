using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Represents boolean object.
	/// </summary>
	public class PdfCosBoolean : PdfCosObject
	{
		private bool _value;

		/// <summary>
		/// Initializes new instance of boolean object.
		/// </summary>
		public PdfCosBoolean()
		{
			_type = PdfCosObjectType.Bool;
		}

		/// <summary>
		/// Initializes new instance of boolean object.
		/// </summary>
		/// <param name="value"></param>
		public PdfCosBoolean(bool value) : this()
		{
			_value = value;
		}

		/// <summary>
		/// Shared instances. Value is settable, so changing True or False alters every place that
		/// uses them.
		/// </summary>
		private static PdfCosBoolean _true = new PdfCosBoolean(true);

		/// <summary>
		/// Gets PDF "true" object.
		/// </summary>
		public static PdfCosBoolean True
		{
			get
			{
				if (_true == null)
					_true = new PdfCosBoolean(true);

				return _true;
			}
		}

		private static PdfCosBoolean _false = new PdfCosBoolean(false);

		/// <summary>
		/// Gets PDF "false" object.
		/// </summary>
		public static PdfCosBoolean False
		{
			get
			{
				if (_false == null)
					_false = new PdfCosBoolean(false);

				return _false;
			}
		}

		/// <summary>
		/// Gets or sets bool value for object.
		/// </summary>
		public bool Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets a string representation of object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return (_value == false) ? "false" : "true";
		}

		internal override void Save(MenuContext saveContext, long objectNumber)
		{
			// Casts the output to Stream, so SelectReference must be a Stream here.
			System.IO.Stream stream = (System.IO.Stream)saveContext.SelectReference;
			string output = (_value == false) ? "false" : "true";
			stream.CheckActivator(output);
		}

		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosBoolean boolean = objectToMatch as PdfCosBoolean;

			if (boolean == null)
				return false;

			return boolean.Value == Value;
		}

		internal override PdfCosObject ChangeMenu()
		{
			return new PdfCosBoolean(_value);
		}
	}
}
