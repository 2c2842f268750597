using System;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// This is a contract for one numbered object taking part in a save; every method receives the
	/// save context as a plain object. Number is read-write, and AssignObjectNumber and its NoCheck
	/// variant both return a long. Write and WriteNoCheck take the object number explicitly instead
	/// of reading Number.
	/// </summary>
	interface DomainTable {
		long Number {
			get;
			set;
		}
		bool ProcessObject(object saveContext);
		/// <summary>
		/// Each checked method has a NoCheck twin with the same parameters. Which one runs changes
		/// only the implementation's own checks, so callers choose between them by name alone.
		/// </summary>
		long AssignObjectNumber(object saveContext, long objectNumber);
		long AssignObjectNumberNoCheck(object saveContext, long objectNumber);
		void Write(object saveContext, long objectNumber);
		void WriteNoCheck(object saveContext, long objectNumber);
	}
}
