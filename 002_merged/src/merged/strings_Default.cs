namespace merged
{
	/// <summary>
	/// The program's localised texts by name. Their table (the app's locale files) is not in the
	/// repository and is not rebuilt: each text comes back as its name.
	/// </summary>
	static class strings_Default
	{
		internal static string CheckResult_locales_app_en_json_Add2 => nameof (CheckResult_locales_app_en_json_Add2);

		internal static string NotAuthorizedText => nameof (NotAuthorizedText);

		internal static string UncheckEditor_locales_app_en_json_Add1 => nameof (UncheckEditor_locales_app_en_json_Add1);

		internal static string UncheckEditor_locales_app_en_json_Add3 => nameof (UncheckEditor_locales_app_en_json_Add3);

		internal static string UncheckQueue_locales_app_en_json_Add1 => nameof (UncheckQueue_locales_app_en_json_Add1);
	}
}
