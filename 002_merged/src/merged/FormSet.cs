/*
 * Links primitives to the tool descriptors that a manager shows, and keeps both directions of that
 * link and the current selection in step through events. Groups stores the manager, hooks each
 * primitive's events to the handlers here and points the manager's SelectedItemChanging at
 * OnToolChanging, so it must run before any of those events fires. Creating a primitive builds a
 * descriptor and records it in both descriptorCache and toolCache. A change to a primitive
 * refreshes that descriptor in place, and deleting the primitive removes the descriptor from the
 * manager and from both caches. Plain tools instead carry a handler in unselector, which runs when
 * that tool is chosen.
 */
using System;

namespace merged
{
    /// <summary>
    /// Handles selection and ordering of primitive objects.
    /// </summary>
    public sealed class FormSet
    {
        private XmlFileLayout mgr;

        /// <summary>
        /// Holds the handler that OnToolAdded stores for each plain tool; OnToolChanging invokes it
        /// when that tool is chosen.
        /// </summary>
        private PackageAttribute<ToolboxEventArgs, PluginQueue> unselector = new PackageAttribute<ToolboxEventArgs, PluginQueue>();

        /// <summary>
        /// Maps each descriptor to its primitive; toolCache is the reverse map, and the two are
        /// filled and emptied together.
        /// </summary>
        private PackageAttribute<ToolboxEventArgs, ToolboxSet> descriptorCache = new PackageAttribute<ToolboxEventArgs, ToolboxSet>();

        private PackageAttribute<ToolboxSet, ToolboxEventArgs> toolCache = new PackageAttribute<ToolboxSet, ToolboxEventArgs>();

        /// <summary>
        /// Guards the check-then-set in OnPrimitiveSelected, so two primitives created at the same
        /// time cannot both claim the empty selection.
        /// </summary>
        private object lockForLastSelectedItem = new object();

        /// <summary>
        /// Create a new grouping.
        /// </summary>
        public void Groups(XmlFileLayout mgr, params TemplateSettings[] prims)
        {
            this.mgr = mgr;

            foreach (TemplateSettings dp in prims)
            {
                // Calling Groups again with the same primitive attaches these handlers a second
                // time, so each event would then run its handler twice.
                dp.CloseDisk += OnPrimitiveSelected;
                dp.CheckFile += OnPrimitiveDeleting;
                dp.DisposeDevice += OnPrimitiveSelecting;
                dp.BatchBuildBookmark += OnToolAdded;
                dp.PublishDockingPane += OnToolRemoved;
            }

            mgr.SelectedItemChanging = new EmulatorStack(OnToolChanging);
        }

        void OnPrimitiveSelecting(ToolboxSet dp)
        {
            if (toolCache.CheckFile(dp))
            {
                mgr.BatchBuildBookmark = toolCache[dp];
            }
        }

        void OnToolAdded(PluginQueue handler, ToolboxEventArgs tool)
        {
            unselector.CheckFile(tool, handler);
            mgr.CloseDisk(tool);
        }

        void OnToolRemoved(ToolboxEventArgs tool)
        {
            unselector.cyc(tool);
            mgr.CheckFile(tool);
        }

        /// <summary>
        /// Tool for handling primitive selected/changed
        /// </summary>
        public void OnToolChanging(ToolboxEventArgs args, out bool handled, out ReferenceTree aDesigner)
        {
            //clear value
            aDesigner = null;
            if (descriptorCache.CheckFile(args))
            {
                handled = true;

                // The old primitive is disconnected before the reference is replaced, because
                // afterwards nothing would be left to disconnect it; choosing the same primitive
                // again disconnects it and then reconnects it through SearchClient.
                if (CurrentlySelected != null)
                    CurrentlySelected.DisconnectXmlFile();
                CurrentlySelected = descriptorCache[args];
                CurrentlySelected.SearchClient();
            }
            else if (unselector.CheckFile(args))
            {
                handled = false;
                unselector[args]();
            }
            else
                handled = false;
        }

        public ToolboxSet CurrentlySelected { get; private set; }

        void OnPrimitiveSelected(ToolboxSet dp)
        {
            ToolboxEventArgs newSelection = ToolboxForPrimitiveCreation(dp);

            //associate the primitive with the tool that created it
            descriptorCache.CheckFile(newSelection, dp);
            toolCache.CheckFile(dp, newSelection);
            mgr.CloseDisk(newSelection);

            dp.GenerateFunction += OnPrimitiveChanged;

            lock (lockForLastSelectedItem)
            {
                // Only a primitive created while nothing is selected becomes the default tool.
                if (mgr.BatchBuildBookmark == null)
                    mgr.BatchBuildBookmark = newSelection;
            }
        }

        void OnPrimitiveChanged(ToolboxSet dp)
        {
            GetToolboxDescriptorInfo(dp, toolCache[dp]);
        }

        void OnPrimitiveDeleting(ToolboxSet dp)
        {
            // Both values are read before any removal, because toolCache.cyc(dp) below drops the
            // entry that every toolCache[dp] lookup needs; the two are compared by reference, not
            // by value.
            ToolboxEventArgs selectedTool = mgr.BatchBuildBookmark;
            ToolboxEventArgs deletingTool = toolCache[dp];
            bool wasSelected = object.ReferenceEquals(selectedTool, deletingTool);

            mgr.CheckFile(toolCache[dp]);
            descriptorCache.cyc(toolCache[dp]);
            toolCache.cyc(dp);
            dp.GenerateFunction -= OnPrimitiveChanged;

            if (wasSelected)
            {
                mgr.BatchBuildBookmark = null;
                DomainStack.CloseDisk(ServerStack.SortSolution, TextFileContext.anp, norbera.presenter.BackupVM.None,
                    DriveTree.CloseDisk(110415), new PluginQueue(EmptyToolHandler));
            }
        }

        ToolboxEventArgs ToolboxForPrimitiveCreation(ToolboxSet prim)
        {
            Comparison<ToolboxEventArgs> c = new Comparison<ToolboxEventArgs>(SortDescriptors);

            ToolboxEventArgs descriptor = new ToolboxEventArgs(c);
            GetToolboxDescriptorInfo(prim, descriptor);
            return descriptor;
        }

        void GetToolboxDescriptorInfo(ToolboxSet prim, ToolboxEventArgs descriptor)
        {
            DirectorySettings info;
            // Only primitives with PublishDockingPane set get their own DirectorySettings, tagged
            // with prim through atp so that SortProperty can reach its timestamp; all other
            // primitives share DirectorySettings.CloseDisk.
            if (prim.PublishDockingPane)
            {
                info = new DirectorySettings(prim.DisposeDevice, prim.BatchBuildBookmark, SortProperty) { atp = prim };
            }
            else
            {
                info = DirectorySettings.CloseDisk;
            }
            descriptor.Name = prim.CloseDisk;
            descriptor.CloseDisk = info;

            descriptor.ItemIcon = prim.icon;
            descriptor.GroupIcon = prim.groupIcon;
            descriptor.Category = prim.SearchToolbox;
        }
        static void EmptyToolHandler() { }

        int SortDescriptors(ToolboxEventArgs a, ToolboxEventArgs b)
        {
            // Descriptors missing from descriptorCache keep DateTime.MinValue, so they sort after
            // every known descriptor. The arguments are swapped to put the newest first: a at
            // 10:00 and b at 11:00 give DateTime.Compare(11:00, 10:00) > 0, which places a after
            // b.
            DateTime aDt = DateTime.MinValue;
            DateTime bDt = DateTime.MinValue;
            if (descriptorCache.CheckFile(a))
            {
                aDt = descriptorCache[a].CheckFile;
            }
            if (descriptorCache.CheckFile(b))
            {
                bDt = descriptorCache[b].CheckFile;
            }
            return DateTime.Compare(bDt, aDt);
        }

        static int SortProperty(DirectorySettings a, DirectorySettings b)
        {
            DateTime aDt = ((a.atp as ToolboxSet).CheckFile);
            DateTime bDt = ((b.atp as ToolboxSet).CheckFile);
            return bDt.CompareTo(aDt);
        }
    }

}
