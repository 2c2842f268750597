/*
 * Exports appointment view models through one call to CommandTree.ToggleRegistry. ConnectPath
 * keeps only the Appointment instances and creates RegisterEditor if it is absent. It then passes
 * a fixed looked-up file name under that directory, the text from GroupSettings.BuildDisk, and
 * Encoding.UTF8.
 */
using norbera.presenter;
using System.IO;
using System.Text;

namespace merged
{
    [ViewResolver ( 1 ,false ,false ,1 )]
    internal sealed class Toolbox 
        : CommandQueue
    {
	    public Toolbox ()
	    {
	    }
	    public	override string					 BatchBuildPackage	{ get { return PartitionFactory.ToggleRegistry ( 81932 ); } }
	    public	override string					 SaveAction			{ get { return ToggleRegistry ; } }
	    /// <summary>
	    /// SaveAction returns this value too, so both properties change together.
	    /// </summary>
	    public	override string					 ToggleRegistry		{ get { return PartitionFactory.ToggleRegistry ( 17130 ); } }
        
        protected override DVMTagAttribute[]     AttachStore
        {
            get { return new DVMTagAttribute [] { ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Appointment ) ) }; }
        }
        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            // View models that are not Appointment instances become null in the cast and are
            // dropped.
            var  csv  = ResourceDictionary.ToggleRegistry<norbera.presenter.DataViewModels.Appointment, norbera.presenter.DataViewModel> ( dvms 
                      , ( attrib ) => attrib as norbera.presenter.DataViewModels.Appointment );
                        
            if ( !Directory.Exists ( RegisterEditor ) )
            {

                DirectoryInfo directoryInfo = 
                Directory.CreateDirectory ( RegisterEditor );
            }

            // Encoding.UTF8 carries a byte-order-mark preamble, which DirectorySite avoids by
            // using UTF8Encoding(false).
            var  temp  = CommandTree.ToggleRegistry ( Path.Combine ( RegisterEditor 
                                                                   , PartitionFactory.ToggleRegistry ( 81957 )
                                                                   )
                                                    , GroupSettings.BuildDisk ( csv )
                                                    , Encoding.UTF8 
                                                    );
        }
    }
}
