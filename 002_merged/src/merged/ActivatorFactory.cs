/*
 * A DirectorySerializer whose members mostly do nothing: lookups and removals report false,
 * TestBuilder yields null, and only IsLoading holds state.
 */
using System.Threading;
using norbera.presenter;

namespace merged {
	internal sealed class ActivatorFactory : DirectorySerializer {
		private bool isLoading;
		public ActivatorFactory() {}

		public bool IsLoading { get { return isLoading; } set { this.isLoading = value; } }

		public void UpdateMethod(string key, ToolboxQueue value) {}

		public bool TestBuilder(string key, out ToolboxQueue value) {
			value = null;
			return false;
		}

		/// <summary>
		/// Cancels the given source directly, unlike UncheckQueue, which ignores its source.
		/// </summary>
		public void LoadActivity(CancellationTokenSource source) { source.Cancel(); }

		public bool DisposePackage(string key) { return false; }

		public void UncheckQueue(CancellationTokenSource source) {}

		public void FreeDevice(System.Action action) {}

		public bool NavigateDisk(string key) { return false; }
	}
}
