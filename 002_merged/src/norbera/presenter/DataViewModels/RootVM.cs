namespace norbera.presenter.DataViewModels
{
	/// <summary>
	/// Stand-in written from ClientLayout's use: a selected tree root; its Root item (a domain or a
	/// folder) decides how the paths of the files under it are cut.
	/// </summary>
	[DVMTag("root", "roots", "Roots", 0)]
	public class RootVM : DataViewModel
	{
		public DataViewModel Root;
	}
}
