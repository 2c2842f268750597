/*
 * Hands the view models of any attachment-bearing type A to a StubType renderer. The constructor
 * fixes BatchBuildPackage once from A's tag. ConnectPath wraps every view model in a
 * SymbolTree.TreeNodeResolver, ensures RegisterEditor exists, and then calls
 * StubType.ToggleRegistry with the wrapped list, that directory and a callback that ignores its
 * string argument.
 */
using norbera.presenter;
using System.IO;

namespace merged
{
    [ViewResolver ( 1 ,false ,false ,1 )]
    internal sealed class MemoryQueue <A> 
        : CommandQueue where A : norbera.presenter.DataViewModel , PartitionCollection
    {
	    public MemoryQueue ()
	    {

            DVMTagAttribute attrib = ActionLoader.JoinCommand ( typeof ( A ) );
            // The name is computed once per instance. If A's tag equals the Sms tag under ==, the
            // bare Named is used. Otherwise a lookup suffix is appended, so for a non-Sms type the
            // result is Named followed by that suffix.
            lockCollection = attrib == ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Sms ) ) ? attrib.Named : attrib.Named +PartitionFactory.ToggleRegistry ( 81812 );
        }
        private readonly string		 lockCollection;
        public override string		 BatchBuildPackage	{ get { return lockCollection; } }
        public	override string		 SaveAction			{ get { return ToggleRegistry ; } } 
	    public	override string		 ToggleRegistry		{ get { return PartitionFactory.ToggleRegistry ( 17123 ); } }
	    
        protected override DVMTagAttribute[] AttachStore
        {
            get { return new DVMTagAttribute [] { ActionLoader.JoinCommand ( typeof ( A ) ) }; }
        }

        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            // The as-cast gives the resolver null for any view model that is not a CommandInfo.
            var  assembly  = ResourceDictionary.ToggleRegistry<SymbolTree.TreeNodeResolver, norbera.presenter.DataViewModel> ( dvms 
                           , ( attrib ) => new SymbolTree.TreeNodeResolver ( attrib as CommandInfo ) );
                          
            if ( !Directory.Exists ( RegisterEditor ) )
            {

                DirectoryInfo directoryInfo = 
                Directory.CreateDirectory ( RegisterEditor );
            }

            // The two picture delegates and the font set all come from the shared
            // DeviceToken.ToggleRegistry instance.
            new 
            StubType ( DeviceToken.ToggleRegistry.resources.OpenPciture
                                                       ,        DeviceToken.ToggleRegistry.resources.GeneratePciture
                                                       ,        DeviceToken.ToggleRegistry.systemFonts
                                                     ).ToggleRegistry 
                   ( assembly 
                   , RegisterEditor 
                   , ( str ) => {} 
                   );
        }
    }
}
