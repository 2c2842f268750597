/*
 * Publishes the three given objects to ActivityService, one per type, so later JoinCommand reads
 * for them succeed. Calling it again replaces the earlier instances.
 */
namespace merged
{
	public static class PartitionToken
	{
		public static void IncreaseFile(norbera.services.SolutionCollection solutions, EmulatorScope emulatorScope, DiskOptions diskOptions)
		{
			ActivityService<norbera.services.SolutionCollection>.PublishResource(solutions);
			ActivityService<EmulatorScope>.PublishResource(emulatorScope);
			ActivityService<DiskOptions>.PublishResource(diskOptions);
		}
	}
}
