using System;
using System.Collections.Generic;
using ClientService;
using merged;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 002_merged's smaller folders (outside merged/ and norbera/), as the program uses them.
	/// </summary>
	public class OtherFoldersTests
	{
		// A source of the folder list as DirectoryList hands it to PluginTree: it reports loading and
		// raises and clears conditions.
		sealed class Source : BookmarkResolver
		{
			public event Action<ConditionStack> RemoveSelection = delegate { };
			public event Action<ConditionStack> ExitDockingPane = delegate { };
			public event Action<ConditionStack> EditMenuItem = delegate { };
			public bool ToggleRegistry { get; set; }
			public event Action<bool> BuildDisk = delegate { };
			public bool RemoveDomain { get; private set; }

			public void Load (bool loading)
			{
				RemoveDomain = loading;
				BuildDisk (loading);
			}
			public void Raise (ConditionStack c) => RemoveSelection (c);
			public void Clear (ConditionStack c) => ExitDockingPane (c);
		}

		sealed class Condition : ConditionStack
		{
		}

		/// <summary>
		/// The combined source is loading while any source loads, tells only its changes, and counts
		/// a condition once per raise.
		/// </summary>
		[Fact]
		public void CombinedSourcesLoadWhileAnyLoadsAndCountRaisedConditions ()
		{
			var first = new Source ();
			var second = new Source ();
			var tree = new PluginTree (first, second);
			var told = new List<bool> ();
			tree.ToggleRegistry += told.Add;

			first.Load (true);
			second.Load (true);
			first.Load (false);
			Assert.True (tree.IsLoading);
			second.Load (false);
			Assert.False (tree.IsLoading);
			Assert.Equal (new [] { true, false }, told);

			var condition = new Condition ();
			first.Raise (condition);
			second.Raise (condition);
			first.Clear (condition);
			Assert.Equal (1, tree.get_ToggleRegistry ());
		}
	}
}
