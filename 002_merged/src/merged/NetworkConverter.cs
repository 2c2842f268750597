/*
 * Plain holder of three string fields with no logic.
 */
namespace merged {
	public sealed class NetworkConverter {
		public string variableHandle;
		public string uriList;
		public string versionInstance;
	}
}
