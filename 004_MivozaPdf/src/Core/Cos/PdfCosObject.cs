// Base of every COS object; missing from the tree, written from its callers and subclasses.
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
	/// <summary>
	/// Base class for all PDF objects.
	/// </summary>
	public abstract class PdfCosObject
	{
		// Fixed pieces of the indirect object syntax, written as bytes.
		internal static readonly byte[] dataEnabled = Encoding.ASCII.GetBytes(" 0 obj\n");
		internal static readonly int logLength = dataEnabled.Length;
		internal static readonly byte[] lastContainer = Encoding.ASCII.GetBytes("\nendobj\n");
		internal static readonly int propStoreID = lastContainer.Length;
		internal static readonly byte[] categoryMap = Encoding.ASCII.GetBytes("\nstream\n");
		internal static readonly int timerInitialized = categoryMap.Length;
		internal static readonly byte[] lineDisposed = Encoding.ASCII.GetBytes("\nendstream");
		internal static readonly int parentLog = lineDisposed.Length;
		protected static readonly byte[] _componentWidth = dataEnabled;
		protected static readonly byte[] _splitTest = lastContainer;

		/// <summary>
		/// The object type.
		/// </summary>
		protected PdfCosObjectType _type;

		/// <summary>
		/// Gets the object type.
		/// </summary>
		public PdfCosObjectType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// Writes the object in PDF syntax.
		/// </summary>
		internal abstract void Save(MenuContext saveContext, long objectNumber);

		/// <summary>
		/// True when the other object holds the same value.
		/// </summary>
		protected internal virtual bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			return ReferenceEquals(this, objectToMatch);
		}

		/// <summary>
		/// Deep copy.
		/// </summary>
		internal virtual PdfCosObject ChangeMenu()
		{
			return this;
		}

		/// <summary>
		/// Copy of this object, as a new value.
		/// </summary>
		internal PdfCosObject AddPath()
		{
			return ChangeMenu();
		}

		/// <summary>
		/// Releases the content of this object.
		/// </summary>
		internal virtual void AddDomain()
		{
		}
	}
}
