/*
 * Declares three DVMTag-tagged view-model classes that only pass their source to the base
 * constructor; PlistVM also carries a public isBinary flag.
 */
using System.Diagnostics.CodeAnalysis;
using norbera.util;
using AppKit;
using norbera.presenter.DataViewModels;
using merged;

namespace norbera.presenter.DataViewModels
{
	[DVMTag("directory", "directories", "Directories", 0)]
	public class DirectoryVM : FSBase
	{
		public DirectoryVM(ConditionSet source) : base(source) { }
	}
	[DVMTag("database", "databases", "Databases", 0)]
	public partial class SqliteDatabaseVM : FileVM
	{



		public SqliteDatabaseVM(IconService source) : base(source)
		{
		}
	}
	[DVMTag("PList", "PLists", "PLists", 0)]
	public partial class PlistVM : FileVM
	{
		public bool isBinary;


		public PlistVM(IconService source) : base(source)
		{
		}
	}
}
