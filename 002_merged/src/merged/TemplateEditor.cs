/*
 * Writes all Contact view models into one file in the RegisterEditor folder. ConnectPath narrows
 * the view models to Contact, creates the folder if needed, and writes the text from
 * CommandProvider.BuildDisk. The string properties come from PartitionFactory.ToggleRegistry
 * lookups, and AttachStore tags the class as handling Contact.
 */
using norbera.presenter;
using System.IO;
using norbera.presenter.DataViewModels;

namespace merged
{
    [ViewResolver ( 1 ,true ,false ,1 )]
    internal sealed class TemplateEditor 
        : CommandQueue
    {
	    public TemplateEditor ()
	    {
	    }
	    public	override string					 BatchBuildPackage	{ get { return PartitionFactory.ToggleRegistry ( 26167 ); } }
	    /// <summary>
	    /// SaveAction reuses ToggleRegistry, so both properties return the same looked-up string.
	    /// </summary>
	    public	override string					 SaveAction			{ get { return ToggleRegistry ; } }
	    public	override string					 ToggleRegistry		{ get { return PartitionFactory.ToggleRegistry ( 82032 ); } }
	    
        protected override DVMTagAttribute[]     AttachStore
        {
            get { return new DVMTagAttribute [] { ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Contact ) ) }; }
        }

        /// <summary>
        /// Also a single file, but built by CommandProvider.BuildDisk. File.WriteAllText replaces
        /// any existing file of that name, using PluginSerializer.variableHandle as the encoding.
        /// </summary>
        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            // The lambda casts with as, so a view model that is not a Contact becomes null instead
            // of throwing.
            var   vcfs  = ResourceDictionary.ToggleRegistry<Contact, norbera.presenter.DataViewModel> ( dvms 
                        , ( attrib ) => attrib as Contact ); 
                       
            // Directory.CreateDirectory also creates any missing parent folders.
            if ( !Directory.Exists ( RegisterEditor ) )
            {

                DirectoryInfo directoryInfo = Directory.CreateDirectory ( RegisterEditor );
            }

            File.WriteAllText ( Path.Combine ( RegisterEditor 
                                             , PartitionFactory.ToggleRegistry ( 82043 )
                                             )
                              , CommandProvider.BuildDisk ( vcfs )
                              , PluginSerializer.variableHandle 
                              );
        }
    }
}
