using merged;
namespace norbera.services {
	public interface SymbolToken {
        DirectoryAttribute IncreaseFile {
            get;
        }
        merged.AddinInfo PublishResource {
            get;
        }
    }
}
