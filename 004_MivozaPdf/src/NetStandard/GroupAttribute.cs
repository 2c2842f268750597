using System;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Identifier interface
	/// </summary>
	interface GroupAttribute
	{
		/// <summary>
		/// Object identifier
		/// </summary>
		long Number { get; set; }

		/// <summary>
		/// The method determines the number of the object
		/// </summary>
		long AssignObjectNumber(object saveContext, long objectNumber);

		/// <summary>
		/// Writes the object.
		/// </summary>
		void Write(object saveContext, long objectNumber);
	}
}
