namespace merged {
    using System;
    using System.Collections.Generic;
    using norbera.domain;
    using norbera.presenter;
    using norbera.presenter.DataViewModels;
    using System.Collections.Concurrent;
    using norbera.Model;
    
    
    /// <summary>
    /// Registers every supported record type with its loader, its query and a placeholder. Each
    /// table must list the same set of types, since the base receives all three together.
    /// </summary>
    public sealed class AssemblyEventArgs : ServerStack {
        
        public AssemblyEventArgs(CommandSerializer printService) : 
                base(LineService.keywordsID, true) {
            // Shared buffer captured by every lambda in both tables. A query callback writes it
            // through its out argument and the matching loader then reads it, so a loader run
            // before its query sees the empty starting value.
            string dataList = string.Empty;
            // Loaders keyed by record type. Each one reads whatever the last query stored in
            // dataList, so it only makes sense after the query registered for the same type has
            // run.
            Dictionary<Type, TemplateSerializer> itemConverters = new Dictionary<Type, TemplateSerializer>() {
                    {
                        typeof(Contact), 
                        new TemplateSerializer(() => CommandFactory.CloseDisk(dataList))},
                    {
                        typeof(Appointment), 
                        new TemplateSerializer(() => ControlLayout.cuk(dataList))},
                    {
                        typeof(Sms), 
                        new TemplateSerializer(() => DeviceSettings.CloseDisk(dataList, true))},
                    {
                        typeof(SnapchatStory), 
                        new TemplateSerializer(() => ControlSerializer.CloseDisk(dataList, false))},
                    {
                        typeof(SnapchatMessage), 
                        new TemplateSerializer(() => ControlSerializer.CloseDisk(dataList))},
                    {
                        typeof(ViberMessage), 
                        new TemplateSerializer(() => StubService.CloseDisk(dataList))},
                    {
                        typeof(KikMessage), 
                        new TemplateSerializer(() => ActivatorLoader.cxy(dataList))},
                    {
                        typeof(WeChatMessage), 
                        new TemplateSerializer(() => StoreTree.CloseDisk(dataList, null))},
                    {
                        typeof(WhatsAppMessage), 
                        new TemplateSerializer(() => FormStack.cug(dataList, true))},
                    {
                        typeof(Note), 
                        new TemplateSerializer(() => ActivatorToken.CloseDisk(dataList, new PluginType(dataList)))},
                    {
                        typeof(Call), 
                        new TemplateSerializer(() => ToolbarAttribute.CloseDisk(dataList))},
                    {
                        typeof(Location), 
                        new TemplateSerializer(() => SelectionProvider.PublishDockingPane(dataList))},
                    {
                        typeof(LineMessage), 
                        new TemplateSerializer(() => OptionsInfo.keywordsID.csb(new PluginType(dataList)))},
                    {
                        typeof(HikePost), 
                        new TemplateSerializer(() => OptionsSite.keywordsID.csb(new PluginType(dataList)))},
                    {
                        typeof(HikeMessage), 
                        new TemplateSerializer(() => OptionsSite.aei.csb(new PluginType(dataList)))}
            };
            // Queries keyed by record type. Each one passes a resource id to printService and
            // stores the text it returns in dataList. Several types reuse one id, for example
            // SnapchatStory, SnapchatMessage, LineMessage, HikePost and HikeMessage all use 11633,
            // so editing one of those ids changes all of them.
            Dictionary<Type, ClientEditor> spCallbacks = new Dictionary<Type, ClientEditor>() {
                    {
                        typeof(Contact), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(10161), out dataList))},
                    {
                        typeof(Appointment), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(10545), out dataList))},
                    {
                        typeof(Sms), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(10923), out dataList))},
                    {
                        typeof(WhatsAppMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11269), out dataList))},
                    {
                        typeof(SnapchatStory), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11633), out dataList))},
                    {
                        typeof(SnapchatMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11633), out dataList))},
                    {
                        typeof(ViberMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11660), out dataList))},
                    {
                        typeof(KikMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11816), out dataList))},
                    {
                        typeof(WeChatMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11968), out dataList))},
                    {
                        typeof(Note), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(12164), out dataList))},
                    {
                        typeof(Call), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(12544), out dataList))},
                    {
                        typeof(Location), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11968), out dataList))},
                    {
                        typeof(LineMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11633), out dataList))},
                    {
                        typeof(HikePost), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11633), out dataList))},
                    {
                        typeof(HikeMessage), 
                        new ClientEditor(() => printService(DriveTree.CloseDisk(11633), out dataList))}
            };
            // Placeholders keyed by record type. Every entry points at a static method that
            // returns -3, so all types give the same result here. HikeMessage and HikePost are
            // listed in the opposite order to the other tables, which does not matter because
            // lookups go by key.
            Dictionary<Type, DiskStream> templates = new Dictionary<Type, DiskStream>() {
                    {
                        typeof(Contact), 
                        new DiskStream(SortSolution)},
                    {
                        typeof(Appointment), 
                        new DiskStream(GenerateFunction)},
                    {
                        typeof(Sms), 
                        new DiskStream(SearchClient)},
                    {
                        typeof(WhatsAppMessage), 
                        new DiskStream(DisconnectXmlFile)},
                    {
                        typeof(SnapchatStory), 
                        new DiskStream(ListDomain)},
                    {
                        typeof(SnapchatMessage), 
                        new DiskStream(CleanDialog)},
                    {
                        typeof(ViberMessage), 
                        new DiskStream(DeleteEmulator)},
                    {
                        typeof(KikMessage), 
                        new DiskStream(UncheckAssembly)},
                    {
                        typeof(WeChatMessage), 
                        new DiskStream(CopyAssembly)},
                    {
                        typeof(Note), 
                        new DiskStream(OpenSelection)},
                    {
                        typeof(Call), 
                        new DiskStream(CloneSymbol)},
                    {
                        typeof(Location), 
                        new DiskStream(BuildSolution)},
                    {
                        typeof(LineMessage), 
                        new DiskStream(FindControl)},
                    {
                        typeof(HikeMessage), 
                        new DiskStream(RegisterPage)},
                    {
                        typeof(HikePost), 
                        new DiskStream(BuildEmulator)}
            };
            // Initialize DataView collection with types it understands
            this.SortSolution(itemConverters, templates, spCallbacks, IconHelper.keywordsID);
        }
        
        /// <summary>
        /// Returns the fixed value -3, shared by every placeholder below.
        /// </summary>
        private static int SortSolution() {
            return -3;
        }
        
        private static int GenerateFunction() {
            return -3;
        }
        
        private static int SearchClient() {
            return -3;
        }
        
        private static int DisconnectXmlFile() {
            return -3;
        }
        
        private static int ListDomain() {
            return -3;
        }
        
        private static int CleanDialog() {
            return -3;
        }
        
        private static int DeleteEmulator() {
            return -3;
        }
        
        private static int UncheckAssembly() {
            return -3;
        }

        private static int CopyAssembly() {
            return -3;
        }
        
        private static int OpenSelection() {
            return -3;
        }
        
        private static int CloneSymbol() {
            return -3;
        }
        
        private static int BuildSolution() {
            return -3;
        }
        
        private static int FindControl() {
            return -3;
        }
        
        private static int RegisterPage() {
            return -3;
        }
        
        private static int BuildEmulator() {
            return -3;
        }
    }
}
