/*
 * Writes each Contact view model to its own file in a subfolder of RegisterEditor. ConnectPath
 * narrows the view models to Contact and creates the subfolder if needed. For each contact, it
 * builds a path with AllocateDisk and sends that path, the text from
 * CommandProvider.ToggleRegistry and the PluginSerializer.variableHandle encoding to
 * CommandTree.ToggleRegistry. The string overload of AllocateDisk tests for blank text.
 */
using System;
using norbera.presenter;
using System.IO;
using norbera.presenter.DataViewModels;

namespace merged
{
    [ViewResolver ( 1 ,true ,false ,0 )]
    internal sealed class TextFileDictionary 
        : CommandQueue
    {
	    public TextFileDictionary ()
	    {

        }
        public	override string					 BatchBuildPackage	{ get { return PartitionFactory.ToggleRegistry ( 26167 ); } }
	    public	override string					 SaveAction			{ get { return ToggleRegistry ; } }
	    public	override string					 ToggleRegistry		{ get { return PartitionFactory.ToggleRegistry ( 82068 ); } }
	    
        protected override DVMTagAttribute[]     AttachStore
        {
            get { return new DVMTagAttribute [] { ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Contact ) ) }; }
        }

        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            var vcfs 
                = ResourceDictionary.ToggleRegistry<Contact, norbera.presenter.DataViewModel> ( dvms 
                , ( attrib ) => attrib as Contact ); 

            string folder = Path.Combine ( RegisterEditor , PartitionFactory.ToggleRegistry ( 82081 ) );
            if ( !Directory.Exists ( folder ) )
            {

                DirectoryInfo directoryInfo = Directory.CreateDirectory ( folder );
            }

            foreach ( var vcf in vcfs )
            {

                // Each contact's path comes from AllocateDisk and then passes through
                // PluginSerializer.FormatMenuItem before the write.
                var temp = CommandTree.ToggleRegistry ( 
                                                PluginSerializer.FormatMenuItem ( AllocateDisk ( folder , vcf ) )
                                              , CommandProvider.ToggleRegistry ( vcf )
                                              , PluginSerializer.variableHandle
                                              );  
            }
        }
	    /// <summary>
	    /// Picks the name in a fixed order: forename and surname if either is non-blank, then
	    /// nickname, then company, then the part of the first email before '@'. If none of these
	    /// applies, name stays empty and takes the default below.
	    /// </summary>
	    private static string AllocateDisk ( string directory , Contact contact )
        {

            string name = "";
            // One non-blank name part is enough, but both parts are then joined, so the blank or
            // null one still goes through PluginSerializer.
            if (    !AllocateDisk ( contact.Forename ) 
                 || !AllocateDisk ( contact.Surname  ) 
               )
            {

                name = PluginSerializer.FormatMenuItem ( (object) contact.Forename ) +PartitionFactory.ToggleRegistry ( 2648 ) + PluginSerializer.FormatMenuItem ( (object) contact.Surname );
            }
            else if ( !AllocateDisk ( contact.Nickname ) )
            {
                name = contact.Nickname;
            }
            else if ( !AllocateDisk ( contact.Company ) )
            {
                name = contact.Company;
            }
            else if ( contact.Emails.Count > 0 )
            {
                // Split keeps the whole value when it contains no '@'.
                name = contact.Emails [ 0 ].userDataList.Split ( '@' ) [ 0 ];
            }

            name = name.Trim ();
            // An empty result takes the looked-up default name. This happens when no field was
            // usable or when the chosen text trims to nothing.
            if ( name.Length == 0 )
            {
                name = PartitionFactory.ToggleRegistry ( 75280 );
            }

            name = PluginSerializer.FormatMenuItem ( name , 50 );
            // Joins the directory, a separator, the formatted name and a looked-up ending by
            // concatenation. ConnectPath then formats the result again.
            return directory +Path.DirectorySeparatorChar + name +PartitionFactory.ToggleRegistry ( 82094 );
        }
        private static bool AllocateDisk  ( string   str ) 
        {

            // Returns true for null, empty or whitespace-only text, so the callers' negation means
            // the field has visible characters.
            return str == null || str.Trim () == "";
        }
    }
}
