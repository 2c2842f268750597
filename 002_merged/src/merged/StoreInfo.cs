/*
 * Holds a fixed table of error entries, each pairing an optional service-side code string, a
 * message key, a challenge key and an enum code. The static constructor builds the list once and
 * indexes it two ways: by enum and by service string. Callers get entries only through the
 * UncheckQueue overloads, which return copies and can swap in a different challenge text.
 * UpdateMethod maps a service string straight to its enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
	public sealed class StoreInfo
	{
		/// <summary>
		/// Each of the 20 values has exactly one entry in allErrors; a value added here without a
		/// matching entry makes the enum overload of UncheckQueue throw KeyNotFoundException.
		/// </summary>
		public enum codes {
			INVALID_CREDENTIALS,
			CODE_REQUIRED,
			CHOICE_REQUIRED,
			INVALID_CODE,
			ACCOUNT_LOCKED,
			RESTRICTIONS_PIN_NOT_FOUND,
			SESSION_EXPIRED,
			TASK_ERROR,
			LIMIT_REACHED,
			TERMS_OF_SERVICE_UPDATE,
			NO_ACCESS_TO_PRODUCT,
			NO_FILES_DOWNLOADED,
			MFA_CANCELLED,
			FILE_SIZE_MISMATCH,
			TASK_TIMEOUT,
			FILE_MISSING,
			SOME_FILES_HAD_TROUBLE,
			FAILED_TO_CREATE_MANIFESTS,
			OPERATION_CANCELLED,
			UNKNOWN
		}

		/// <summary>
		/// The enum code of this entry, used as its key in byCode.
		/// </summary>
		public codes urlInitialized;

		public string userDataHandle;
		/// <summary>
		/// Challenge text key, the only field the lookups overwrite when a caller passes its own
		/// challenge.
		/// </summary>
		public string childOutput;

		/// <summary>
		/// Null for entries that can only be found by enum, not by service string; only the first
		/// ten entries set it.
		/// </summary>
		string serviceCode;

		static Dictionary<string, StoreInfo> byServiceCode;
		static Dictionary<codes, StoreInfo> byCode;
		static List<StoreInfo> allErrors;

		static StoreInfo() {
			allErrors = new List<StoreInfo>
			{
				new StoreInfo(
					"#Error_InvalidCredentials",
					"#Error_Try_Again",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.INVALID_CREDENTIALS
				),
				new StoreInfo(
					"#Error_SteamGuardRequired",
					"#Error_Try_Again",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.CODE_REQUIRED
				),
				new StoreInfo(
					"#Error_MFAChoiceRequired",
					"#Error_Try_Again",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.CHOICE_REQUIRED
				),
				new StoreInfo(
					"#Error_InvalidSteamGuardCode",
					"#Error_Try_Again",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.INVALID_CODE
				),
				new StoreInfo(
					"#Error_AccountLocked",
					"#Error_Try_Again",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.ACCOUNT_LOCKED
				),
				new StoreInfo(
					"#Error_PathNotFoundRestrictions", "",
					"",
					codes.RESTRICTIONS_PIN_NOT_FOUND
				),
				new StoreInfo(
					"#Error_SessionExpired",
					"#Error_SessionExpired_challenge",
					"#Error_Session_Expired_Title",
					codes.SESSION_EXPIRED
				),
				new StoreInfo(
					"#Error_TaskError_Generic",
					"#App_Content_Store_GameInstall_CasualContinue",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.TASK_ERROR
				),
				new StoreInfo(
					"#Error_AccountLimitReached",
					"#Error_AccountLimit_Challenge",
					"#Error_AccountLimitCaption",
					codes.LIMIT_REACHED
				),
				new StoreInfo(
					"#Error_ServiceAgreementRequired",
					"#Error_ServiceAgreementRequired_Challenge",
					"#Error_ServiceAgreementRequired_Caption",
					codes.TERMS_OF_SERVICE_UPDATE
				),
				new StoreInfo(
					null,
					"#Error_NoAccessToProduct",
					"",
					codes.NO_ACCESS_TO_PRODUCT
				),
				new StoreInfo(
					null,
					"#Error_Task_NotInstalled",
					"#App_Content_Became_Available",
					codes.NO_FILES_DOWNLOADED
				),
				new StoreInfo(
					null,
					"",
					"",
					codes.MFA_CANCELLED
				),
				new StoreInfo(
					null,
					"#Error_FileSizeMismatch",
					"",
					codes.FILE_SIZE_MISMATCH
				),
				new StoreInfo(
					null,
					"#Error_TaskTimeout",
					"#Error_TaskTimeout_ChallengePos",
					codes.TASK_TIMEOUT
				),
				new StoreInfo(
					null,
					"#Error_FileInaccessible",
					"#Error_FileInaccessible_Challenge",
					codes.FILE_MISSING
				),
				new StoreInfo(
					null,
					"#Error_NotAllFilesSucceeded",
					"",
					codes.SOME_FILES_HAD_TROUBLE
				),
				new StoreInfo(
					null,
					"#Error_TaskError_FailedToCreateManifests",
					"#Error_TaskError_FailedToCreateManifests_Challenge",
					codes.FAILED_TO_CREATE_MANIFESTS
				),
				new StoreInfo(
					null,
					"#Error_UserCancelled",
					"",
					codes.OPERATION_CANCELLED
				),
				new StoreInfo(
					null,
					"#unknown",
					"#App_Content_GenericDownloadTask_TaskError_ErrorContext",
					codes.UNKNOWN
				)
			};

			// Null service codes are filtered out because dictionary keys cannot be null; a
			// repeated service string would make ToDictionary throw and fail type initialization.
			byServiceCode	= allErrors.Where( e => e.serviceCode != null ).ToDictionary( e => e.serviceCode, e => e );
			byCode		= allErrors.ToDictionary( e => e.urlInitialized, e => e );
		}

		StoreInfo (string serviceCodeValue, string message, string challenge, codes code) {
			serviceCode		= serviceCodeValue;
			userDataHandle		= message;
			childOutput		= challenge;
			urlInitialized	= code;
		}
		
		/// <summary>
		/// Prints the enum name, then the message, and the challenge on a new line, e.g.
		/// "TASK_TIMEOUT: #Error_TaskTimeout" followed by the challenge key.
		/// </summary>
		public override string ToString() {
			return
				urlInitialized + ": "
				+ userDataHandle + Environment.NewLine + childOutput
			;
		}

		/// <summary>
		/// Lookups hand out copies so callers can change the public fields without altering the
		/// shared table entries.
		/// </summary>
		StoreInfo Clone() {
			return new StoreInfo(
				serviceCode,
				userDataHandle,
				childOutput,
				urlInitialized
			);
		}

		/// <summary>
		/// Throws KeyNotFoundException for an enum value with no entry, such as an out-of-range
		/// cast integer.
		/// </summary>
		public static StoreInfo UncheckQueue( codes code, string challenge = null ) {
			var error = byCode[ code ].Clone();
			if( challenge != null ) {
				error.childOutput = challenge;
			}
			return error;
		}

		/// <summary>
		/// A null code makes TryGetValue throw ArgumentNullException.
		/// </summary>
		public static StoreInfo UncheckQueue( string code, string challenge = null ) {
			StoreInfo error;
			if( byServiceCode.TryGetValue( code, out error ) ) {
				var copy = error.Clone();
				if( challenge != null ) {
					copy.childOutput = challenge;
				}
				return copy;
			} else {
				// For an unlisted string such as "X", the result is an UNKNOWN entry that keeps
				// "X" as its service code, with "#unknown" as its message and the given challenge
				// or the generic error context key.
				return new StoreInfo( code, "#unknown", challenge ?? "#App_Content_GenericDownloadTask_TaskError_ErrorContext", codes.UNKNOWN );
			}
		}

		/// <summary>
		/// Uses the same lookup as the string overload but returns only the enum code, with no
		/// copy; unlisted strings give UNKNOWN.
		/// </summary>
		public static codes UpdateMethod( string code ) {
			StoreInfo error;
			if( byServiceCode.TryGetValue( code, out error ) ) {
				return error.urlInitialized;
			} else {
				return codes.UNKNOWN;
			}
		}
	}
}
