/*
 * Exports appointment view models through a single call to CommandTree.ToggleRegistry. ConnectPath
 * narrows the incoming array to Appointment instances, makes sure the RegisterEditor directory
 * exists, and then passes three things to CommandTree.ToggleRegistry: a fixed file name under that
 * directory, the text that GroupSettings.ToggleRegistry builds from the appointments, and an
 * encoding. The name properties and the file name all come from PartitionFactory.ToggleRegistry
 * lookups. AttachStore declares Appointment as the only tag this queue handles.
 */
using norbera.presenter;
using System.IO;
using System.Text;
using norbera.presenter.DataViewModels;

namespace merged
{
    [ViewResolver ( 1 ,false ,false ,0 )]
    internal sealed class DirectorySite 
        : CommandQueue
    {
	    public DirectorySite ()
	    {
	    }
	    public	override string					 BatchBuildPackage	{ get { return PartitionFactory.ToggleRegistry ( 81932 ); } }
	    /// <summary>
	    /// SaveAction delegates to ToggleRegistry, so both properties always return the same
	    /// lookup.
	    /// </summary>
	    public	override string					 SaveAction			{ get { return ToggleRegistry ; } }
	    public	override string					 ToggleRegistry		{ get { return PartitionFactory.ToggleRegistry ( 17153 ); } }
        
        protected override DVMTagAttribute[]     AttachStore
        {
            get { return new DVMTagAttribute [] { ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Appointment ) ) }; }
        }

        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            var  csv  = ResourceDictionary.ToggleRegistry<norbera.presenter.DataViewModels.Appointment, norbera.presenter.DataViewModel> ( dvms , ( attrib ) => attrib as norbera.presenter.DataViewModels.Appointment );
                        
            // Directory.CreateDirectory also creates any missing parent folders, so a nested
            // RegisterEditor path works on first use.
            if ( !Directory.Exists ( RegisterEditor ) )
            {

                DirectoryInfo directoryInfo = 
                Directory.CreateDirectory ( RegisterEditor );
            }

            // UTF8Encoding(false) has no byte-order-mark preamble, unlike the Encoding.UTF8 that
            // Toolbox passes for the same kind of export.
            var  temp  = CommandTree.ToggleRegistry ( Path.Combine ( RegisterEditor 
                                                                   , PartitionFactory.ToggleRegistry ( 81982 ) 
                                                                   ) 
                                                    , GroupSettings.ToggleRegistry ( csv ) 
                                                    , new UTF8Encoding ( false )
                                                    );
        }
    }
}
