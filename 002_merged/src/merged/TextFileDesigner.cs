/*
 * Exports every attachment of type A in parallel and then hands the CommandInfo items to
 * CommandTree.ToggleRegistry. ConnectPath flattens the Attachments of each PartitionCollection and
 * runs ExportAttachment for each attachment on its own task. A lock-guarded counter reports
 * fractional progress through base.AllocateDisk. That progress call is bracketed by
 * AllocateDisk(0)/(false) before the batch and AllocateDisk(1)/(true) after it. The helper
 * overloads also named AllocateDisk derive a file name, or open a package stream.
 */
using System;
using System.Threading.Tasks;
using norbera.presenter;
using System.Linq;
using System.IO;
using System.Threading;
using System.Text;

namespace merged
{
    [ViewResolver ( 1 ,false ,false ,0 )]
    internal sealed partial class TextFileDesigner <A> 
        : CommandQueue where A : norbera.presenter.DataViewModel , PartitionCollection
    {
	    public TextFileDesigner ()
	    {

            DVMTagAttribute attrib = ActionLoader.JoinCommand ( typeof ( A ) );
            // This is the same naming rule as MemoryQueue: the bare Named for Sms, and Named plus
            // a lookup suffix for every other type.
            lockCollection = attrib == ActionLoader.JoinCommand ( typeof ( norbera.presenter.DataViewModels.Sms ) ) ? attrib.Named : attrib.Named +PartitionFactory.ToggleRegistry ( 81812 );
        }
        private readonly string		        lockCollection;
        public override string		        BatchBuildPackage	{ get { return lockCollection; } }
        public	override string		        SaveAction		{ get { return ToggleRegistry ; } }
	    /// <summary>
	    /// Only the final path segment is searched for an extension, so a dot inside a folder name
	    /// is ignored.
	    /// </summary>
	    private static string                   AllocateDisk    ( string item 
                                                              , string copy 
                                                              , bool verify = false
                                                              )
	    {

            int      index      = item.LastIndexOfAny ( new char[] { '/' , '\\' } );
            string   path       = item.Substring ( index >= 0 ? index : 0 );
            int      i          = path.LastIndexOf ( '.' );
            // A trailing dot counts as having no extension.
            string   ext        = i != -1 && i != path.Length - 1 ? path.Substring ( i + 1 ) : "";

            // Example with copy "x": "dir/photo.jpg" gives "dir/photo", then the lookup, then "x".
            // For "notes" without verify, the item is returned unchanged. For "a." with verify,
            // the dot is stripped and the result is "a", then the lookup, then "x".
            return ext == "" && !verify 
                ? item 
                : item.Substring ( 0 , item.Length - ext.Length - ( i == -1 ? 0 : 1 ) 
                                                          ) + PartitionFactory.ToggleRegistry ( 2206 ) + copy;
        }
	    public	override string		        ToggleRegistry	{ get { return PartitionFactory.ToggleRegistry ( 17137 ); } }
        
        protected override DVMTagAttribute[] AttachStore
        {
            get { return new DVMTagAttribute[] { ActionLoader.JoinCommand ( typeof ( A ) ) }; }
        }

        public override void ConnectPath ( norbera.presenter.DataViewModel [ ] dvms )
        {

            var       posix   = ResourceDictionary.ToggleRegistry<PartitionCollection, norbera.presenter.DataViewModel> ( dvms , ( d ) => d as PartitionCollection );
            
            if (    !Directory.Exists ( RegisterEditor ) )
            {

                DirectoryInfo directoryInfo =
                Directory.CreateDirectory ( RegisterEditor );
            }

            var       tasks    = posix.SelectMany ( ( d ) => d.Attachments );
            object    sync     = new object ();
            int       done     = 0;
            // With no attachments, total is 0, but onDone never runs, so the division never
            // happens; Task.WaitAll on an empty array returns at once.
            int       total    = tasks.Count ();
            // The continuation runs whether ExportAttachment succeeded or threw, so every
            // attachment advances the counter. The lock keeps done++ and the progress report
            // atomic across pool threads. For example, with total 4 the third completion reports
            // 0.75.
            Action< Task > onDone = ( t ) =>
            {

                lock ( sync )
                {
                    done++;
                    base.AllocateDisk ( (float) done / (float) total );
                }
            };
            base.AllocateDisk ( 0 );
            base.AllocateDisk ( false );

            // WaitAll waits on the continuation tasks, so it returns only after every progress
            // update has run.
            Task.WaitAll (      tasks.Select ( ( d ) => Task.Factory.StartNew ( () => { ExportAttachment ( d ); } )
                                                            .ContinueWith ( onDone ) ).ToArray () );
            
            JoinProcess ( null );
            IncreasePlugin ( null );
            base.AllocateDisk ( 1 );
            base.AllocateDisk ( true );
            
            // Only CommandInfo view models reach PackageAttribute.ToggleRegistry. The callback
            // passed below ignores its argument.
            var       items             = PackageAttribute.ToggleRegistry ( ResourceDictionary.ToggleRegistry<CommandInfo, norbera.presenter.DataViewModel> ( dvms , ( d ) => d as CommandInfo ) );
                                        
                      CommandTree.ToggleRegistry  ( RegisterEditor 
                                                  , items
                                                  , Encoding.UTF8
                                                  , ( s ) => {}
                                                  );
        }

        private  Task <Stream>   AllocateDisk (   PackageList packageList )
        {

            // A null package yields an already-completed task holding Stream.Null, so callers can
            // await the result without a null check.
            if ( packageList == null )
            {

                var       tcs = new TaskCompletionSource <Stream> ();
                          tcs.SetResult ( Stream.Null );
                return    tcs.Task;
            }

            // RemoveDomain is called before InsertProject, and InsertProject cannot be cancelled
            // here.
            MenuItemResolver.zq.RemoveDomain ( packageList );
            return    packageList.InsertProject ( CancellationToken.None );
        }

        public override AssistantAttribute   ReplaceConfig ( EmulatorSet source )
        {

            // The configuration from the base class is kept, except that lockCollection is
            // replaced with exactly two looked-up strings.
            var       colIndex = base.ReplaceConfig ( source );
                      colIndex.lockCollection           = new string[] 
                      { PartitionFactory.ToggleRegistry ( 81856 ) 
                      , PartitionFactory.ToggleRegistry ( 81895 ) 
                      };
            return    colIndex;
        }
    }
}
