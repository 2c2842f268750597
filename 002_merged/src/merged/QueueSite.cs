using System;
using System.Resources;
using System.Runtime.InteropServices;
namespace merged
{
    public sealed class QueueSite
    {
        EditorDictionary eula;
        ActivationPresenter lockCollection = new ActivationPresenter();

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

        void RemoveDomain(ActivatorToken a)
        {
            switch (a)
            {
                case ActivatorToken.lockCollection:
                    Template.ToggleRegistry();
                    break;
                case ActivatorToken.userDataList:
                    bool flag = EditorOptions.ShowMessageView.Invoke(new DiskQueue(PartitionFactory.ToggleRegistry(299218), true.ToString(), null, null, null)) >= 0;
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
            this.eula.activationView.ToggleRegistry(AssistantType.eig.fontAvailable, EditorOptions.AppIcon, AssistantType.eig.ekr, PageSet.fse(), ask, thirdParty, AssistantType.eig.ekp);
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
            bool flag = UrlLauncher.fmr(AssistantType.idAvailable);
        }
    }
}
