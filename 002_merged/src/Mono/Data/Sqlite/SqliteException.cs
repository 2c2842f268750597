using System;
using System.IO;
using System.Data.Common;
using System.Runtime.Serialization;

namespace Mono.Data.Sqlite
{
	/// <summary>
	/// Represents an exception returned from SQLite
	/// </summary>
	[Serializable]
	public sealed class SqliteException : DbException
	{
		/// <summary>
		/// The array is indexed by the numeric SQLite result code, so entries must stay in result
		/// code order; inserting or removing one shifts every later message.
		/// </summary>
		static string[] _errorMessages = new string[] {
			"not an error",												//SQLITE_OK
			"SQL logic error or missing database: ",					//SQLITE_ERROR
			"",															//SQLITE_INTERNAL 	
			"Attempt to write a readonly database",						//SQLITE_PERM
			"Callback routine requested an abort",						//SQLITE_ABORT
			"The database file is locked: ",							//SQLITE_BUSY
			"A table is locked: ",										//SQLITE_LOCKED
			"out of memory: ",											//SQLITE_NOMEM
			"Attempt to write a readonly database",						// SQLITE_READONLY
			"Operation terminated by sqlite3_interrupt",				// SQLITE_INTERRUPT
			"",															// SQLITE_IOERR
			"The database disk image is malformed",						//SQLITE_CORRUPT
			"",															//SQLITE_NOTFOUND
			"Insertion failed because database is full",				//SQLITE_FULL
			"Unable to open the database file",							//SQLITE_CANTOPEN
			"",															//SQLITE_PROTOCOL
			"Database lock protocol error",								//SQLITE_EMPTY
			"",															//SQLITE_SCHEMA
			"String or BLOB exceeds size limit: ",						//SQLITE_TOOBIG
			"Abort due to constraint violation: ",						//SQLITE_CONSTRAINT
			"Data type mismatch",										//SQLITE_MISMATCH
			"Library used incorrectly",									//SQLITE_MISUSE
			"",															//SQLITE_NOLFS
			"Authorization denied: ",									//SQLITE_AUTH
			"",															//SQLITE_FORMAT
			"Column index out of range",								//SQLITE_RANGE
			"File opened that is not a database file"					//SQLITE_NOTADB
		};

		/// <summary>
		/// Stays at its default when the exception is built from a message alone or by
		/// deserialization, because only the code-taking constructor sets it.
		/// </summary>
		private SqliteErrorCode _errorCode;

		private SqliteException(SerializationInfo info, StreamingContext c)
			: base(info, c)
		{
		}

		/// <summary>
		/// The message is formatted before the code is stored; an out-of-range code still keeps its
		/// raw value in ErrorCode while the text falls back to the entry at index 1.
		/// </summary>
		public SqliteException(int errorCode, string extendedMsg)
			: base(FormatMessage(errorCode, extendedMsg))
		{
			_errorCode = (SqliteErrorCode)errorCode;
		}

		/// <summary>
		/// Creates an exception with the supplied message
		/// </summary>
		/// <param name="message"></param>
		public SqliteException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the SqliteException class. 
		/// </summary>
		public SqliteException()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SqliteException class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message string.</param>
		/// <param name="innerException">The inner exception reference.</param>
		public SqliteException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Returns the zero-based error code returned by SQLite
		/// </summary>
		public SqliteErrorCode ErrorCode
		{
			get { return _errorCode; }
		}

		private static string FormatMessage(int errorCode, string extendedMsg)
		{
			if (extendedMsg == null) extendedMsg = String.Empty;
			// Null detail is treated as empty and adds nothing; otherwise it is prefixed with ":
			// ", so entry 1 plus "x" gives "SQL logic error or missing database: : x".
			if (extendedMsg.Length > 0) extendedMsg = ": " + extendedMsg;

			// Codes below zero or past the table end use the entry at index 1 instead of throwing
			// IndexOutOfRangeException.
			if (errorCode < 0 || errorCode >= _errorMessages.Length) errorCode = 1;

			return _errorMessages[errorCode] + extendedMsg;
		}
	}
}
