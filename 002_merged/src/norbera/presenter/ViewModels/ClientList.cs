/*
 * Exports Call items: ConnectPath writes every item it is given as one JSON array to a file inside
 * the RegisterEditor directory, creating that directory first when it is missing. The title and
 * the shared ToggleRegistry/SaveAction string come from PartitionFactory lookups.
 */
using merged;

namespace norbera.presenter.ViewModels
{
    using System.IO;
    using System.Linq;
    using System.Text;

    using norbera.presenter.DataViewModels;

    using Newtonsoft.Json;

    internal sealed class ClientList : ContextOptions
    {
        
        public override string BatchBuildPackage {
	        get {
	            return PartitionFactory.ToggleRegistry(81508);
	        }
        }
        /// <summary>
        /// Returns the same string as ToggleRegistry, so the two always match.
        /// </summary>
        public override string SaveAction {
	        get {
	            return ToggleRegistry;
	        }
	    }

	    public override string ToggleRegistry {
	        get {
	            return PartitionFactory.ToggleRegistry(17130);
	        }
	    }

	    protected override DVMTagAttribute[] AttachStore {
	        get { return new[] { merged.ActionLoader.JoinCommand (typeof(Call)) }; }
	    }

	    public override void ConnectPath (params DataViewModel[] a)
        {
            // The as-cast turns any item that is not a Call into a null entry, which is serialized
            // as JSON null rather than skipped.
            var calls = a.Select (r => r as Call).ToArray ();
            if (!Directory.Exists (RegisterEditor)) {
                var dir = Directory.CreateDirectory (RegisterEditor);
            }

            CommandTree.ToggleRegistry (Path.Combine (RegisterEditor, PartitionFactory.ToggleRegistry(81533)), JsonConvert.SerializeObject (calls), Encoding.UTF8);
        }
    }
}
