namespace norbera.services {
	/// <summary>
	/// Joins DiskService and ProjectResolver and adds BuildActivator.
	/// </summary>
	public interface ProcessProvider : merged.DiskService, norbera.services.ProjectResolver {
        string BuildActivator {
            get;
        }
    }
}
