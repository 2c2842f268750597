/*
 * Wraps a StoreInfo error record in an exception that also carries an optional suggestion string
 * and a retry flag. The AddDomain factories build the record from an enum or string code and may
 * return a BookmarkLoader instead.
 */
using System;

namespace merged
{
	public class ServerStack : Exception
	{
		public readonly StoreInfo urlInitialized;
		public readonly string userDataHandle;
		public bool childOutput;

		protected ServerStack( StoreInfo error, string suggestion = null, bool shouldRetry = false ) {
			urlInitialized = error;
			userDataHandle = suggestion;
			childOutput = shouldRetry;
		}

		/// <summary>
		/// When BookmarkLoader.UncheckEditor accepts the record, a BookmarkLoader is returned and
		/// shouldRetry is passed only in the other branch.
		/// </summary>
		public static ServerStack AddDomain( StoreInfo error, string suggestion = null, bool shouldRetry = false ) {
			if( BookmarkLoader.UncheckEditor( error ) ) {
				return new BookmarkLoader( error, suggestion );
			} else {
				return new ServerStack( error, suggestion, shouldRetry );
			}
		}

		/// <summary>
		/// errorContext overrides the record's challenge text, while challenge becomes the
		/// exception's suggestion.
		/// </summary>
		public static ServerStack AddDomain( StoreInfo.codes code, string errorContext = null, string challenge = null, bool shouldRetry = false ) {
			return AddDomain( StoreInfo.UncheckQueue( code, errorContext ), challenge, shouldRetry );
		}

		public static ServerStack AddDomain( string code, string errorContext = null, string challenge = null, bool shouldRetry = false ) {
			return AddDomain( StoreInfo.UncheckQueue( code, errorContext ), challenge, shouldRetry );
		}

		/// <summary>
		/// Reports the record's ToString.
		/// </summary>
		public override string Message { get { return urlInitialized.ToString(); } }
	}
}
