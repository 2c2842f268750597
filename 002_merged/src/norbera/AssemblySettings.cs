using merged;

namespace norbera
{
    /// <summary>
    /// Registers the detection, counting and reading of contacts, calendar entries,
    /// messages, notes, calls and locations.
    /// </summary>
    public sealed class AssemblySettings : SelectionOptions
    {
        /// <summary>
        /// The name lists below go to network.Invoke together with a query and a record type;
        /// changing an entry changes what that detector looks for.
        /// </summary>
        private static readonly string[] smsNames = new string[]{SelectionScope.CopyAddin(10843), SelectionScope.CopyAddin(10856)};
        
        private static readonly string[] contactNames = new string[]{SelectionScope.CopyAddin(10937), SelectionScope.CopyAddin(10978)};
        
        private static readonly string[] callNames = new string[]{SelectionScope.CopyAddin(11059), SelectionScope.CopyAddin(11090), SelectionScope.CopyAddin(11133), SelectionScope.CopyAddin(11214), SelectionScope.CopyAddin(11295)};
        
        private static readonly string[] noteNames = new string[]{SelectionScope.CopyAddin(11376), SelectionScope.CopyAddin(11393), SelectionScope.CopyAddin(11418), SelectionScope.CopyAddin(11451), SelectionScope.CopyAddin(11532), SelectionScope.CopyAddin(11613)};
        
        private static readonly string[] appointmentNames = new string[]{SelectionScope.CopyAddin(11694), SelectionScope.CopyAddin(11729)};
        
        private static readonly string[] weChatNames = new string[]{SelectionScope.CopyAddin(11810), SelectionScope.CopyAddin(11841)};
        
        private static readonly string[] whatsAppNames = new string[]{SelectionScope.CopyAddin(11922), SelectionScope.CopyAddin(11959), SelectionScope.CopyAddin(12040), SelectionScope.CopyAddin(12121)};
        
        /// <summary>
        /// Only the first entry comes from SelectionScope; the other two are shared constants of
        /// SolutionStream, so editing those constants also changes this list.
        /// </summary>
        private static readonly string[] viberNames = new string[]{SelectionScope.CopyAddin(12202), SolutionStream.containerLength, SolutionStream.fontDisposed};
        
        private static readonly string[] tinderNames = new string[]{SelectionScope.CopyAddin(12229), SelectionScope.CopyAddin(12258)};
        
        /// <summary>
        /// A null list is passed to network.Invoke exactly as the literal null used by the Snapchat
        /// and Hike detectors.
        /// </summary>
        private static readonly string[] kikNames = null;
        
        private static readonly string[] lineNames = null;
        
        /// <summary>
        /// Every detector writes this field through its out argument, and every reader reads it
        /// when it runs. A reader therefore sees whatever the most recently run detector stored, so
        /// the detector for a type has to run before its reader.
        /// </summary>
        private string filterEnabled = string.Empty;
        
        public AssemblySettings (Network network) : base (FormTree.activeQuery, true)
        {
            // The lambdas capture the field, not its current value, so each reader uses
            // filterEnabled as it is at call time. At construction it is still the empty string.
            System.Collections.Generic.Dictionary<System.Type, DirectoryScope> readers =
                new System.Collections.Generic.Dictionary<System.Type, DirectoryScope>
            {
                { typeof (norbera.presenter.DataViewModels.Contact), new DirectoryScope (() => BitmapTable.CopyAddin (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Appointment), new DirectoryScope (() => DeviceCollection.dfg (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Sms), new DirectoryScope (() => RegistryTree.activeQuery.dcq (new AddinManager (filterEnabled))) },
                { typeof (norbera.presenter.DataViewModels.SnapchatStory), new DirectoryScope (() => StubTable.CopyAddin (filterEnabled, false)) },
                { typeof (norbera.presenter.DataViewModels.SnapchatMessage), new DirectoryScope (() => StubTable.CopyAddin (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.ViberMessage), new DirectoryScope (() => ViewEventArgs.CopyAddin (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.KikMessage), new DirectoryScope (() => EditorFactory.diy (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.WeChatMessage), new DirectoryScope (() => ClientToken.CopyAddin (filterEnabled, (StoreSettings) null)) },
                { typeof (norbera.presenter.DataViewModels.WhatsAppMessage), new DirectoryScope (() => AssemblyHelper.dfc (filterEnabled, true)) },
                { typeof (norbera.presenter.DataViewModels.Note), new DirectoryScope (() => NetworkOptions.CopyAddin (filterEnabled, new AddinManager (filterEnabled))) },
                { typeof (norbera.presenter.DataViewModels.Call), new DirectoryScope (() => DomainConverter.CopyAddin (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Location), new DirectoryScope (() => MenuItemList.DisconnectTreeNode (filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.LineMessage), new DirectoryScope (() => NetworkEditor.activeQuery.dcq (new AddinManager (filterEnabled))) },
                { typeof (norbera.presenter.DataViewModels.HikePost), new DirectoryScope (() => EditorTree.activeQuery.dcq (new AddinManager (filterEnabled))) },
                { typeof (norbera.presenter.DataViewModels.HikeMessage), new DirectoryScope (() => EditorTree.amo.dcq (new AddinManager (filterEnabled))) },
                { typeof (norbera.presenter.DataViewModels.TinderMessage), new DirectoryScope (() => GroupList.activeQuery.dcq (new AddinManager (filterEnabled))) }
            };
            
            // All three tables use the same sixteen record types as keys. The collection
            // initializer throws ArgumentException if a type is added twice, so a new record kind
            // needs one distinct entry in each table.
            System.Collections.Generic.Dictionary<System.Type, ProcessInfo> detectors =
                new System.Collections.Generic.Dictionary<System.Type, ProcessInfo>
            {
                { typeof (norbera.presenter.DataViewModels.Contact), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (12339), contactNames, typeof (norbera.presenter.DataViewModels.Contact), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Appointment), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (12723), appointmentNames, typeof (norbera.presenter.DataViewModels.Appointment), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Sms), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13101), smsNames, typeof (norbera.presenter.DataViewModels.Sms), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.WhatsAppMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13447), whatsAppNames, typeof (norbera.presenter.DataViewModels.WhatsAppMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.SnapchatStory), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13811), null, typeof (norbera.presenter.DataViewModels.SnapchatStory), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.SnapchatMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13811), null, typeof (norbera.presenter.DataViewModels.SnapchatMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.ViberMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13838), viberNames, typeof (norbera.presenter.DataViewModels.ViberMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.KikMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (14104), kikNames, typeof (norbera.presenter.DataViewModels.KikMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.WeChatMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (14278), weChatNames, typeof (norbera.presenter.DataViewModels.WeChatMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Note), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (14474), noteNames, typeof (norbera.presenter.DataViewModels.Note), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Call), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (14970), callNames, typeof (norbera.presenter.DataViewModels.Call), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.Location), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (14278), weChatNames, typeof (norbera.presenter.DataViewModels.Location), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.LineMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (15478), lineNames, typeof (norbera.presenter.DataViewModels.LineMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.HikePost), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13811), null, typeof (norbera.presenter.DataViewModels.HikePost), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.HikeMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (13811), null, typeof (norbera.presenter.DataViewModels.HikeMessage), out filterEnabled)) },
                { typeof (norbera.presenter.DataViewModels.TinderMessage), new ProcessInfo (() => network.Invoke (SelectionScope.CopyAddin (15656), tinderNames, typeof (norbera.presenter.DataViewModels.TinderMessage), out filterEnabled)) }
            };
            
            // Every counter below returns the same fixed value, -3. Callers cannot tell one record
            // kind's count from another's through these methods.
            System.Collections.Generic.Dictionary<System.Type, PageContext> counters =
                new System.Collections.Generic.Dictionary<System.Type, PageContext>
            {
                { typeof (norbera.presenter.DataViewModels.Contact), new PageContext (FindDialog) },
                { typeof (norbera.presenter.DataViewModels.Appointment), new PageContext (CleanDialog) },
                { typeof (norbera.presenter.DataViewModels.Sms), new PageContext (DisableOptions) },
                { typeof (norbera.presenter.DataViewModels.WhatsAppMessage), new PageContext (GenerateDialog) },
                { typeof (norbera.presenter.DataViewModels.SnapchatStory), new PageContext (EditActivator) },
                { typeof (norbera.presenter.DataViewModels.SnapchatMessage), new PageContext (PrintWindow) },
                { typeof (norbera.presenter.DataViewModels.ViberMessage), new PageContext (UnregisterComponent) },
                { typeof (norbera.presenter.DataViewModels.KikMessage), new PageContext (DetachForm) },
                { typeof (norbera.presenter.DataViewModels.WeChatMessage), new PageContext (SortReference) },
                { typeof (norbera.presenter.DataViewModels.Note), new PageContext (EnableTreeNode) },
                { typeof (norbera.presenter.DataViewModels.Call), new PageContext (BatchBuildToolbar) },
                { typeof (norbera.presenter.DataViewModels.Location), new PageContext (SortDisk) },
                { typeof (norbera.presenter.DataViewModels.LineMessage), new PageContext (ReplaceContext) },
                { typeof (norbera.presenter.DataViewModels.HikeMessage), new PageContext (DisposeStream) },
                { typeof (norbera.presenter.DataViewModels.HikePost), new PageContext (IncreaseDatabase) },
                { typeof (norbera.presenter.DataViewModels.TinderMessage), new PageContext (UncheckSymbol) }
            };
            
            // Readers, counters and detectors are handed over together with
            // QueueContext.activeQuery. All three must be fully built before this call.
            FindDialog (readers, counters, detectors, QueueContext.activeQuery);
        }
        
        /// <summary>
        /// Returns -3 no matter what the backup contains; the same holds for every counter in this
        /// class.
        /// </summary>
        static int FindDialog ()
        {
            return -3;
        }
        
        static int CleanDialog ()
        {
            return -3;
        }
        
        static int DisableOptions ()
        {
            return -3;
        }
        
        static int GenerateDialog ()
        {
            return -3;
        }
        
        static int EditActivator ()
        {
            return -3;
        }
        
        static int PrintWindow ()
        {
            return -3;
        }
        
        static int UnregisterComponent ()
        {
            return -3;
        }
        
        static int DetachForm ()
        {
            return -3;
        }
        
        static int SortReference ()
        {
            return -3;
        }
        
        static int EnableTreeNode ()
        {
            return -3;
        }
        
        static int BatchBuildToolbar ()
        {
            return -3;
        }
        
        static int SortDisk ()
        {
            return -3;
        }
        
        static int ReplaceContext ()
        {
            return -3;
        }
        
        static int DisposeStream ()
        {
            return -3;
        }
        
        static int IncreaseDatabase ()
        {
            return -3;
        }
        
        static int UncheckSymbol ()
        {
            return -3;
        }
    }
}
