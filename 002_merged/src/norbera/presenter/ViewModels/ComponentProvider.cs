/*
 * Generic export for any A that is both a DataViewModel and a PartitionCollection. The constructor
 * derives the title and file name once from A's DVMTagAttribute. ConnectPath later writes the
 * selection through PackageAttribute.ToggleRegistry into that file under RegisterEditor.
 */
using merged;

namespace norbera.presenter.ViewModels
{
    using System.IO;
    using System.Linq;
    using System.Text;

    using norbera.presenter.DataViewModels;

    [ViewResolver(1, false, false, 2)]
    internal sealed class ComponentProvider<A> : ContextOptions where A : DataViewModel, PartitionCollection
    {

        private readonly string fileName;
        private readonly string title;


        public ComponentProvider()
        {
            var attr = merged.ActionLoader.JoinCommand (typeof (A));
            // Sms is the one special case: its prefix is empty, so fileName is just the 81831
            // suffix and the title is a fixed string. Any other A uses its attribute's Named text
            // as the prefix for both.
            var type = attr == merged.ActionLoader.JoinCommand (typeof (norbera.presenter.DataViewModels.Sms)) ? "" : attr.Named;

            title = attr == merged.ActionLoader.JoinCommand (typeof (norbera.presenter.DataViewModels.Sms)) ? PartitionFactory.ToggleRegistry(42033) : type + PartitionFactory.ToggleRegistry(81812);
            fileName = type + PartitionFactory.ToggleRegistry(81831);
        }

        public override string BatchBuildPackage
        {
            get {
                return title;
            }
        }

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
	        get { return new[] { merged.ActionLoader.JoinCommand (typeof(A)) }; }
	    }

	    public override void ConnectPath (params DataViewModel[] a)
        {
            var obj = a.Select (r => r as PartitionCollection).ToArray ();

            if (!Directory.Exists (RegisterEditor))
            {
                var dir = Directory.CreateDirectory (RegisterEditor);
            }
            // FileMode.Create truncates an existing file, so each export replaces the previous one
            // rather than appending.
            using (var fs = File.Open (Path.Combine (RegisterEditor, fileName), FileMode.Create, FileAccess.ReadWrite))
            {
                // Disposing the writer flushes it and also closes the underlying file stream.
                using (var sw = new StreamWriter (fs, Encoding.UTF8))
                {
                    PackageAttribute.ToggleRegistry (obj, sw);
                }
            }
        }
    }
}
