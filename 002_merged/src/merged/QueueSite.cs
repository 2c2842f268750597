using System;
using System.Resources;
using System.Runtime.InteropServices;
namespace merged
{
    public sealed class QueueSite : ControlInvoker
    {
        EditorDictionary eula;
        ActivatorConverter lockCollection = new ActivatorConverter();

        public QueueSite()
        {
        }

        /// <summary>
        /// Must run before BuildDisk or RemoveDomain(), which read this.eula. It also routes
        /// update-view actions to the AspectCollection handler below.
        /// </summary>
        public void RemoveDomain(EditorDictionary tblEula)
        {
            this.eula = tblEula;
            tblEula.updateView.action = new Action<AspectCollection>(this.RemoveDomain);
            this.lockCollection.ToggleRegistry(tblEula.activationView);
        }

        /// <summary>
        /// Only the two listed values act; any other value is ignored.
        /// </summary>
        void RemoveDomain(AspectCollection a)
        {
            switch (a)
            {
                case AspectCollection.lockCollection:
                    SolutionLoader.eov.RemoveDomain(PartitionFactory.ToggleRegistry(309839));
                    break;
                case AspectCollection.userDataList:
                    SolutionLoader.fsb();
                    break;
            }
        }

        void RemoveDomain(PluginManager a)
        {
            switch (a)
            {
                case PluginManager.lockCollection:
                    Template.ToggleRegistry();
                    break;
                case PluginManager.userDataList:
                    bool flag = ImageCollection.ToggleRegistry.GenerateConfig(PartitionFactory.ToggleRegistry(299218), true.ToString(), false, out string _, out string _);
                    break;
            }
        }

        /// <summary>
        /// ask and thirdParty pass through unchanged; whether this is Windows NT comes from
        /// PageSet.fse.
        /// </summary>
        public void BuildDisk(bool ask = true, bool thirdParty = false)
        {
            SolutionLoader.eov.BuildDisk(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(308339));
            this.eula.activationView.ToggleRegistry(SolutionLoader.eou.activeColor, ImageCollection.ToggleRegistry, SolutionLoader.eou.erf, PageSet.fse(), ask, thirdParty, SolutionLoader.eou.erd);
        }

        public void RemoveDomain()
        {
            SolutionLoader.eov.BuildDisk(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(309862));
            this.eula.activationView.RemoveSelection(SolutionLoader.eou.activeColor);
        }

        /// <summary>
        /// The result of fmr is not used.
        /// </summary>
        public void ToggleRegistry()
        {
            SolutionLoader.eov.BuildDisk(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(136905), "", -1);
            bool flag = DockingPaneResolver.fmr(SolutionLoader.previousMessage);
        }
    }
}
