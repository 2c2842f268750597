using System;

namespace merged
{
	/// <summary>
	/// Written from its caller (ServerStack.AddDomain): the ServerStack of a failed sign-in, an
	/// error the user answers by signing in again rather than by a retry of the same request.
	/// </summary>
	public sealed class BookmarkLoader : ServerStack
	{
		public BookmarkLoader( StoreInfo error, string suggestion ) : base( error, suggestion, false ) {
		}

		/// <summary>
		/// True for the sign-in errors: wrong credentials, a code or choice asked for or refused,
		/// a locked account and an expired session.
		/// </summary>
		public static bool UncheckEditor( StoreInfo error ) {
			switch( error.urlInitialized ) {
				case StoreInfo.codes.INVALID_CREDENTIALS:
				case StoreInfo.codes.CODE_REQUIRED:
				case StoreInfo.codes.CHOICE_REQUIRED:
				case StoreInfo.codes.INVALID_CODE:
				case StoreInfo.codes.ACCOUNT_LOCKED:
				case StoreInfo.codes.SESSION_EXPIRED:
					return true;
				default:
					return false;
			}
		}
	}
}
