using System.Collections.Generic;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// The backup side of the command-line tool, as MethodEditor calls it: lists backup versions,
	/// the files of one, its items of a kind, and the first usable backup location.
	/// TemplateResolver implements it.
	/// </summary>
	internal interface BuilderList
	{
		IEnumerable<TextFileTree> LoadActivity(string udid = null, IEnumerable<string> locations = null);

		Dictionary<string, FileVM> UncheckEditor(TextFileTree backup, DiskService options);

		IEnumerable<DataViewModel> DeleteBitmap(TextFileTree backup, AssistantEventArgs options);

		string UncheckQueue();
	}
}
