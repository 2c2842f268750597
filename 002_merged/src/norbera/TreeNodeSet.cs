using merged;

namespace norbera
{
    /// <summary>
    /// Maps plist, SQLite and plain file entries to their view models and
    /// totals the query counts registered per tag.
    /// </summary>
    public class TreeNodeSet : SolutionStream
    {
        /// <summary>
        /// Represents the queries registered for each tag.
        /// </summary>
        
        protected System.Collections.Generic.Dictionary<
             norbera.presenter.DVMTagAttribute, System.Collections.Generic.List<string>
        > ids = 
            new System.Collections.Generic.Dictionary<
                norbera.presenter.DVMTagAttribute, System.Collections.Generic.List<string>
            >();
        
        /// <summary>
        /// Each of these three predicates is false for anything that is not a PartitionService, so
        /// only partition entries can match a plist, SQLite or file view.
        /// </summary>
        static readonly StoreContext<EmulatorStream> textAvailable = 
            new PaneStream((EmulatorStream btt) => btt is PartitionService ? VectorTree.OrderImage (btt.bss) : false);
        
        /// <summary>
        /// Matches when VectorTree.def for the entry is anything other than
        /// PartitionTable.activeQuery.
        /// </summary>
        static readonly StoreContext<EmulatorStream> emulatorAvailable = 
            new PaneStream((EmulatorStream btt) => btt is PartitionService ? 
                !(VectorTree.def((PartitionService)btt) == VectorTree.PartitionTable.activeQuery) : 
                    false
            );
        
        static readonly StoreContext<EmulatorStream> rangeList = 
            new PaneStream((EmulatorStream btt) => btt is PartitionService ? VectorTree.CopyAddin ((PartitionService)btt) : false);
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeNodeSet" />
        /// class with default values.
        /// </summary>
        
        public TreeNodeSet () 
        {
            // Each entry pairs a match predicate (activeQuery) with a factory (ze or zc) that
            // builds the view model for a matched entry.
            TreeNodeSet instance = this;
            
            instance.zt = new System.Collections.Generic.Dictionary<System.Type, PackageProvider>
            {
                { typeof (norbera.presenter.DataViewModels.ImageVM), 
                    new PackageProvider{activeQuery = textAvailable, ze = new IconDictionary(

                        SortReference)}
                },
                { typeof (norbera.presenter.DataViewModels.PlistVM),
                    new PackageProvider{activeQuery = emulatorAvailable,
                        
                        zc = new MenuItemLayout (CreatePlistViewModel)}
                },
                { typeof (norbera.presenter.DataViewModels.SqliteDatabaseVM),
                    new PackageProvider{activeQuery = rangeList,
                        
                        zc = new MenuItemLayout (EnableTreeNode)}
                },
                { typeof (norbera.presenter.DataViewModels.FileVM),
                    new PackageProvider{activeQuery = new BookmarkContext (new System.Collections.Generic.List<StoreContext<EmulatorStream>>{
                        textAvailable, emulatorAvailable, rangeList
                    }), zc =
                        
                        new MenuItemLayout (BatchBuildToolbar)}
                },
            };
            
            // Runs only after zt is filled, so anything PrintWindow does with zt sees all four
            // registrations.
            PrintWindow (true);
        }
        
        /// <summary>
        /// Registers the PackageProvider for the given view model type.
        /// </summary>
        /// <param name='activeQuery'>
        /// Represents the view model type.
        /// </param>
        /// <param name='instanceLength'>
        /// Represents the PackageProvider to register.
        /// </param>
        
        public void SortReference (System.Type activeQuery, PackageProvider instanceLength)
        {
            // Dictionary.Add throws ArgumentException if the type is already present, and that
            // includes the four types the constructor registers.
            zt.Add (activeQuery, instanceLength);
        }
        
        public void SortReference (EmulatorStream codeAvailable)
        {
            SortReference (codeAvailable, EmulatorQueue.lockList);
        }
        
        ///<summary>
        /// Represents the method that sums the counts returned by the queries
        /// registered for the tag.
        ///</summary>
        
        public override int DisconnectComponent (norbera.presenter.DVMTagAttribute taskId)
        {
            // The lock on this instance serializes totals with each other and with any other code
            // that locks the same instance.
            lock (this)
            {
                if (! base.SortReference (taskId))
                {
                    // -2 sets a failed base check apart from a total of 0.
                    return -2;
                }

                // Tags with no registered queries are handled by the base implementation.
                if (ids.ContainsKey (taskId))
                {
                    System.Collections.Generic.List<string> finderVisible = ids [taskId];
                
                    int instance = 0;
                
                    int targetAvailable;
                
                    // If no entry is found for the tag, no query runs and the method returns 0.
                    EmulatorStream editorDispose = CopyAddin (taskId);
                    
                    if (editorDispose != null)
                    {
                        using (System.Collections.Generic.List<string>.Enumerator optionsLength = finderVisible.GetEnumerator())
                        {
                            while (optionsLength.MoveNext())
                            {
                                string customState = optionsLength.Current;

                                try
                                {
                                    // Reads only the first cell of the first row of each query's
                                    // result. The exceptions caught below skip that one query.
                                    // FormatException from int.Parse and indexing errors on an
                                    // empty result are not caught, so they leave the method.
                                    targetAvailable = int.Parse (
                                        BuilderSerializer.CopyAddin (editorDispose as PartitionService, customState, true) [0] [0]
                                    );
                                
                                    // Example: queries returning 3, a caught SqliteException and 5
                                    // give a total of 8.
                                    instance += targetAvailable;
                                }
                                catch (System.IO.IOException) {}
                                
                                catch (VectorDesigner) {}
                                
                                catch (DiskInvoker) {}
                                
                                catch (Mono.Data.Sqlite.SqliteException) {}
                            }
                        }
                    }
                
                    return instance;
                }
            }
            
            return base.DisconnectComponent (taskId);
        }
        
        private System.Collections.Generic.IEnumerable<norbera.presenter.DataViewModel> SortReference(
            System.Collections.Generic.IEnumerable<EmulatorStream> 
            propertiesApp)
        {
            return ProcessLoader.CopyAddin (propertiesApp, this);
        }
        
        static norbera.presenter.DataViewModel CreatePlistViewModel (EmulatorStream btt)
        {
            // The `as` cast yields null for anything that is not a PartitionService. The predicate
            // registered with this factory only matches PartitionService entries.
            return new norbera.presenter.DataViewModels.PlistVM (btt as PartitionService);
        }
        
        static norbera.presenter.DataViewModel EnableTreeNode (EmulatorStream btt)
        {
            return new norbera.presenter.DataViewModels.SqliteDatabaseVM (btt as PartitionService);
        }
        
        static norbera.presenter.DataViewModel BatchBuildToolbar (EmulatorStream btt)
        {
            return new norbera.presenter.DataViewModels.FileVM (
                btt as PartitionService);
        }
    }
}
