using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace merged
{
	public static partial class OptionsEventArgs
	{
		/// <summary>
		/// The script reader of each section: given the files it reads (a TreeNodeStack), it
		/// yields the section's records and their count. Readers are added where the scripts are
		/// loaded; PackageSet.UncheckQueue makes each once.
		/// </summary>
		public static readonly Dictionary<string, Func<TreeNodeStack, ToolbarSite<JObject>>> childOutput = new Dictionary<string, Func<TreeNodeStack, ToolbarSite<JObject>>>();
	}
}
