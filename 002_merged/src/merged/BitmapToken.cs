/*
 * Contract that takes nine descriptive values in SearchTextFile, offers Close and accepts a
 * write-only MenuLoader callback.
 */
using System;

namespace merged
{
	public interface BitmapToken
	{
		void SearchTextFile(string key, string publishedFile, string mailNickname, bool editWindow, DateTime datCreated, string description, ContextList invoker, String md5, string filename);

		void Close();



		Action<MenuLoader> action { set; }

	}

}
