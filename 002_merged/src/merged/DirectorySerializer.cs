using System.Threading;

namespace merged
{
	/// <summary>
	/// A cache of toolbox entries by key that loads in the background: IsLoading is set while a
	/// load runs, and the loads take their cancellation source.
	/// </summary>
	internal interface DirectorySerializer
	{
		bool IsLoading { get; set; }

		void UpdateMethod(string key, ToolboxQueue value);

		bool TestBuilder(string key, out ToolboxQueue value);

		void LoadActivity(CancellationTokenSource source);

		bool DisposePackage(string key);

		void UncheckQueue(CancellationTokenSource source);

		void FreeDevice(System.Action action);

		bool NavigateDisk(string key);
	}
}
