/*
 * Declares two contracts. DomainInfo describes an item with a domain, a path and a DateTime, and
 * it can open a Stream asynchronously or test a string, both with cancellation. DomainResolver
 * lists tag attributes and yields image view models for a CommandType.
 */
namespace merged
{
    public interface DomainInfo
    {
        System.Threading.Tasks.Task<System.IO.Stream> DeployProcess(System.Threading.CancellationToken p0);
        string Domain { get; }
        System.DateTime DeleteBuilder { get; }
        string Path { get; }
        bool ResolveProject(string p0, System.Threading.CancellationToken p1);
    }

    public interface DomainResolver
    {
        norbera.presenter.DVMTagAttribute[] CanPresent { get; }
        System.Collections.Generic.IEnumerable<norbera.presenter.DataViewModels.ImageVM> PublishResource(CommandType p0, System.Threading.CancellationToken p1);
    }
}
