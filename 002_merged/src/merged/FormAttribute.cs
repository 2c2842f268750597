/*
 * Exports contact view models as one combined document. ConnectPath keeps only the Contact
 * instances, creates RegisterEditor if it is absent, and gives CommandTree.ToggleRegistry a fixed
 * file name under it, the text that CommandProvider.ToggleRegistry builds from all the contacts,
 * and Encoding.UTF8. Every name and the file name come from PartitionFactory.ToggleRegistry
 * lookups.
 */
using norbera.presenter;
using System.IO;
using norbera.presenter.DataViewModels;
using System.Text;

namespace merged
{
    [ViewResolver ( 1 ,true ,false ,2 )]
    internal sealed class FormAttribute 
        : CommandQueue
    {
	    public FormAttribute ()
	    {
	    }
	    public	override string					 BatchBuildPackage	{ get { return PartitionFactory.ToggleRegistry ( 26167 ); } }
	    public	override string					 SaveAction			{ get { return ToggleRegistry ; } }
	    /// <summary>
	    /// SaveAction returns this same value, so changing this lookup changes both properties.
	    /// </summary>
	    public	override string					 ToggleRegistry		{ get { return PartitionFactory.ToggleRegistry ( 17130 ); } }
	    
        protected override DVMTagAttribute[]     AttachStore
        {
            get { return new DVMTagAttribute [] { ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Contact ) ) }; }
        }

        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            // The cast yields null for any view model that is not a Contact, and the filter relies
            // on that to drop such entries.
            var   vcfs = ResourceDictionary.ToggleRegistry<Contact, norbera.presenter.DataViewModel> ( dvms 
                       , ( attrib ) => attrib as Contact );
                             
            if ( !Directory.Exists ( RegisterEditor ) )
            {

                DirectoryInfo directoryInfo = 
                Directory.CreateDirectory ( RegisterEditor );
            }

            // All contacts go into a single output, unlike TextFileDictionary, which writes one
            // output per contact.
            var  temp  = CommandTree.ToggleRegistry ( Path.Combine ( RegisterEditor 
                                                                   , PartitionFactory.ToggleRegistry ( 82007 ) 
                                                                   ) 
                                                    , CommandProvider.ToggleRegistry ( vcfs ) 
                                                    , Encoding.UTF8 
                                                    );
        }
    }
}
