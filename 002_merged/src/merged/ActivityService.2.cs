/*
 * Keeps a loading flag and a set of name, source and token operations; every boolean lookup
 * returns false, ExtractPlugin yields null, and only FormatMenuItem acts.
 */
using System;
using System.Threading;
namespace merged
{
	internal sealed class ActivityService : XmlFileDictionary
	{
		private bool isLoading;

		public bool IsLoading
		{
			get
			{
				return isLoading;
			}
			set
			{
				isLoading = value;
			}
		}

		public void CheckPage(string a, ConditionSite b)
		{
		}

		public bool ExtractPlugin(string a, out ConditionSite b)
		{
			b = null;
			return false;
		}

		public void FormatMenuItem(CancellationTokenSource a)
		{
			// Cancels the caller's source, so every token taken from it observes cancellation.
			a.Cancel();
		}

		public bool SelectXmlFile(string a)
		{
			return false;
		}

		public void ConnectLine(CancellationTokenSource a)
		{
		}

		public void GenerateDockingPane(Action a)
		{
		}

		public bool ReduceGroup(string a)
		{
			return false;
		}
	}
}
