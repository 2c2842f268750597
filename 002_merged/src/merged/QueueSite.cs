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
                    AssistantType.eih.CheckPage(PartitionFactory.ToggleRegistry(309839));
                    break;
                case AspectCollection.userDataList:
                    AssistantType.flr();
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
            AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(308339));
            this.eula.activationView.ToggleRegistry(AssistantType.eig.fontAvailable, ImageCollection.ToggleRegistry, AssistantType.eig.ekr, PageSet.fse(), ask, thirdParty, AssistantType.eig.ekp);
        }

        public void RemoveDomain()
        {
            AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(309862));
            this.eula.activationView.RemoveSelection(AssistantType.eig.fontAvailable);
        }

        /// <summary>
        /// The result of fmr is not used.
        /// </summary>
        public void ToggleRegistry()
        {
            AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(21318), PartitionFactory.ToggleRegistry(136905), "", -1);
            bool flag = DockingPaneResolver.fmr(AssistantType.idAvailable);
        }
    }
}
