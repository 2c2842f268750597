namespace merged
{
	/// <summary>
	/// Where a long run (a download, a sync) reports its progress and learns that the user
	/// cancelled it.
	/// </summary>
	public interface PackageSerializer
	{
		void LoadActivity (double performance, string activityTitle, string activityDetails = "");

		/// <summary>
		/// False once the user has cancelled.
		/// </summary>
		bool UpdateMethod ();

		void UncheckQueue (bool success);

		void TestBuilder (string title, string message);
	}
}
