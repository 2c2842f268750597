using System;
using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// What a run hands its output writer (ServerDesigner): the lines it prints, as they come,
	/// and the calls back into the run: pi when the writer is done, pj to ask a question and wait
	/// for its answer, uriList to cancel the run.
	/// </summary>
	public sealed class BuilderOptions
	{
		public IEnumerable<string> variableHandle;
		public Action pi;
		public Func<string, string> pj;
		public Action uriList;
	}
}
