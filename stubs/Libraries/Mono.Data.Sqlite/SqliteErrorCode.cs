// Stand-in for Mono.Data.Sqlite's SqliteErrorCode (not served): SQLite's primary result codes, in the
// order that the program's copy of SqliteException indexes its messages by.
namespace Mono.Data.Sqlite
{
	public enum SqliteErrorCode
	{
		Ok = 0,
		Error,
		Internal,
		Perm,
		Abort,
		Busy,
		Locked,
		NoMem,
		ReadOnly,
		Interrupt,
		IOErr,
		Corrupt,
		NotFound,
		Full,
		CantOpen,
		Protocol,
		Empty,
		Schema,
		TooBig,
		Constraint,
		Mismatch,
		Misuse,
		NOLFS,
		Auth,
		Format,
		Range,
		NotADatabase,
		Row = 100,
		Done = 101,
	}
}
