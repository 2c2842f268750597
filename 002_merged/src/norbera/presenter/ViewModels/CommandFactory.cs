/*
 * Exports Location items the same way: ConnectPath serializes the whole selection to one JSON
 * array and hands it, with its path under RegisterEditor and UTF-8, to CommandTree.ToggleRegistry.
 * The directory is created before the write when absent.
 */
using merged;

namespace norbera.presenter.ViewModels
{
    using System.IO;
    using System.Linq;
    using System.Text;

    using norbera.presenter.DataViewModels;

    using Newtonsoft.Json;

    [ViewResolver(1, false, false, 0)]
    internal sealed class CommandFactory : ContextOptions
    {
        public override string BatchBuildPackage {
	        get {
	            return PartitionFactory.ToggleRegistry(81435);
	        }
        }

	    public override string SaveAction {
	        get {
	            return ToggleRegistry;
	        }
	    }

	    public override string ToggleRegistry {
	        get {
	            return PartitionFactory.ToggleRegistry(17146);
	        }
	    }

	    protected override DVMTagAttribute[] AttachStore {
	        get { return new[] { merged.ActionLoader.JoinCommand(typeof(Location)) }; }
	    }

	    public override void ConnectPath (params DataViewModel[] a)
        {
            // Non-Location entries become nulls in the array instead of being dropped, so the JSON
            // keeps one element per input item.
            var locations = a.Select (v => v as Location).ToArray ();
            if (!Directory.Exists (RegisterEditor))
            {
                var dir = Directory.CreateDirectory (RegisterEditor);
            }

            // The file name is the PartitionFactory string for 81454, joined under RegisterEditor.
            CommandTree.ToggleRegistry (Path.Combine (RegisterEditor, PartitionFactory.ToggleRegistry(81454)), JsonConvert.SerializeObject (locations), Encoding.UTF8);
        }
    }
}
